/*
 * Tests the JSON parser on a project-shaped document: nested objects and arrays, numbers written
 * as strings or in exponent form, string escapes, empty objects, nulls, and keys that contain
 * slashes or dashes. The first test parses under a culture with comma decimals to show that
 * numbers are read the same in any culture, and restores the culture afterwards. The second
 * expects malformed input to throw syvelinException with EError.Failed, and blank input to give
 * null.
 */
using System.Collections.Generic;
using System.Globalization;
using syvelin;
using Xunit;

public class JsonTests
{
	const string Project = @"{
		""Application"": { ""iconsPans"": [ { ""id"": ""i1"", ""path"": ""icons/a.png"" } ] },
		""Components"": [
			{ ""UId"": 12, ""type"": ""thermostat"", ""cache"": true, ""min"": -5.5, ""max"": 3.5e1, ""read-only"": false,
			  ""gui/components"": [ { ""value"": ""7"" }, { ""gui/temperature"": 13 } ] },
			{ ""UId"": ""13"", ""type"": ""label"", ""text-0"": ""say \""hi\"" \\ \/ \u00e9\b\f\n\r\t"", ""ghost"": {}, ""digits"": ""2"" }
		],
		""Users"": [ { ""name"": ""admin"", ""UI"": [], ""logoutIcon"": null } ]
	}";

	[Fact]
	public void ReadsAProjectDocumentWhateverTheCulture()
	{
		CultureInfo saved = CultureInfo.CurrentCulture;
		// Cloning InvariantCulture gives a writable copy with its separators swapped, so a
		// culture-bound number read would misread -5.5.
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		try
		{
			JSONNode root = JSON.Parse(Project);
			List<string> uids = new List<string>();
			foreach (JSONNode c in root["Components"].AsArray) uids.Add(c["UId"]);
			Assert.Equal(new[] { "12", "13" }, uids);

			JSONNode c0 = root["Components"][0], c1 = root["Components"][1];
			Assert.Equal(7, c0["gui/components"][0]["value"].AsInt);
			Assert.Equal(13, c0["gui/components"][1]["gui/temperature"].AsInt);
			Assert.True(c0["gui"] == null);  // "gui/components" is one plain key
			Assert.Equal(-5.5f, c0["min"].AsFloat);
			Assert.Equal(35f, c0["max"].AsFloat);
			Assert.True(c0["cache"].AsBool);
			Assert.True(c0["read-only"] != null);
			Assert.False(c0["read-only"].AsBool);
			Assert.Equal(12u, (uint)c0["UId"].AsInt);
			Assert.Equal("say \"hi\" \\ / \u00e9\b\f\n\r\t", (string)c1["text-0"]);
			Assert.Equal(2, c1["digits"].AsInt);
			Assert.Equal("icons/a.png", (string)root["Application"]["iconsPans"][0]["path"]);
			Assert.Equal(2, JSON.Parse("{1:2, y:1,x:2}")["x"].AsInt);  // bare keys: the plant's navigator value
		}
		finally { CultureInfo.CurrentCulture = saved; }
	}


	[Fact]
	public void MalformedTextFailsAndEmptyTextIsNothing()
	{
		// The cases are an unclosed object, a missing colon, a trailing comma, an unknown escape,
		// trailing text, an unclosed string, a cut-off literal and single-quoted keys.
		foreach (string bad in new[] { "{\"a\":1", "{\"a\" 1}", "[1,]", "{\"a\":\"\\q\"}", "{} x", "\"abc", "tru", "{'a':1}" })
			Assert.Equal(EError.Failed, Assert.Throws<syvelinException>(() => JSON.Parse(bad)).error);
		Assert.True(JSON.Parse("") == null);
		Assert.True(JSON.Parse(" \n") == null);
	}
}
