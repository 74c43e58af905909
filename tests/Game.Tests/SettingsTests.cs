/*
 * Checks Keyword_Setting.replace on one setting: a keyword's value is expanded again, an env entry
 * wins over the setting's own, the callback answers keys neither holds, unknown keys stay, and a
 * backslash keeps one keyword literal.
 */
using System.Collections.Generic;
using Settings;
using Xunit;

namespace Game.Tests
{
	// Keyword replacement in the settings (Settings/Model.cs Keyword_Setting.replace).
	public class SettingsTests
	{
		[Fact]
		public void KeywordsExpandNestedAndEnvironmentOverrides()
		{
			Keyword_Setting setting = new Keyword_Setting();
			setting.List.Add(new KeywordData("A", "x<B>"));
			setting.List.Add(new KeywordData("B", "y"));
			setting.List.Add(new KeywordData("C", "list"));
			List<KeywordData> env = new List<KeywordData> { new KeywordData("C", "env") };
			// A gives x<B>, whose B then gives y, making xy.
			Assert.Equal("xy/env/<D>", setting.replace("<A>/<C>/<D>", env, null, 0, ""));
			Assert.Equal("cb", setting.replace("<E>", env, key => key == "E" ? "cb" : null, 0, ""));
			Assert.Equal("<A>", setting.replace("\\<A>", env, null, 0, ""));
			// The backslash covers only the next keyword, so C still expands.
			Assert.Equal("<A>/env", setting.replace("\\<A>/<C>", env, null, 0, ""));
		}
	}
}
