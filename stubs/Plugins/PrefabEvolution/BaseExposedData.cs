// Stands in for PrefabEvolution: PrefabEvolution.BaseExposedData, an exposed property's data.
namespace PrefabEvolution
{
	[System.Serializable]
	public class BaseExposedData
	{
		public int Id;
	}
}
