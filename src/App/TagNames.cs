/*
 * Shared tag strings, so Floor, Wall and MainCamera checks use identical spellings.
 */
namespace App {
	public static class TagNames {
		public static readonly string Floor = "Floor";
		public static readonly string Wall = "Wall";
		public static readonly string MainCamera = "MainCamera";
	}
}
