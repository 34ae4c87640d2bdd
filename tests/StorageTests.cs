/*
 * Tests the settings store in Data.Setting and the project loader in Data.Eden by saving, loading
 * and deleting records and checking what comes back. The constructor points Data.Setting.pathDb at
 * a new temp file and builds the schema there, and Dispose deletes that file, so no test sees
 * another's rows. Settings tests use only the Data.Setting calls. The project test writes its own
 * .eden file with SQLite and reads it back through Data.Eden.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using syvelin.Storage;
using UnityEngine;
using Xunit;

// The settings database (DATA.cs) and the project database, each test on its own file.
public class StorageTests : IDisposable
{
	/// <summary>
	/// xUnit creates a new class instance for each test, so each test gets its own empty temp file.
	/// </summary>
	readonly string m_db = Path.GetTempFileName();

	public StorageTests()
	{
		// The path is set before Create so the schema is built in this test's file.
		Data.Setting.pathDb = m_db;
		Data.Setting.Create();
	}
	public void Dispose() { File.Delete(m_db); }

	static Data.Setting.Login Login(string name, int favorite)
	{
		// Every field is derived from the name, so rows that get mixed up show in the asserts. The
		// password holds a non-ASCII character to check that it is read back unchanged.
		return new Data.Setting.Login { NAME = name, HOST = name + ".host", USER = "u-" + name, PASSWORD = "pw \u00e9 " + name, FAVORITE = favorite };
	}

	[Fact]
	public void LoginsLoadWithTheFavouriteFirstAndOnlyOneFavourite()
	{
		Data.Setting.SaveLogin(Login("alpha", 0));
		Data.Setting.SaveLogin(Login("beta", 1));
		Data.Setting.SaveLogin(Login("gamma", 1));  // beta loses its star
		List<Data.Setting.Login> all = Data.Setting.LoadAllLogins();
		Assert.Equal(3, all.Count);
		Assert.Equal("gamma", all[0].NAME);
		// After loading, the only favourite comes first, ahead of the two plain logins.
		Assert.Equal(new[] { 1, 0, 0 }, all.Select(l => l.FAVORITE));
		Assert.Equal(("gamma.host", "u-gamma", "pw \u00e9 gamma"), (all[0].HOST, all[0].USER, all[0].PASSWORD));
		Assert.DoesNotContain("gamma.host", File.ReadAllText(m_db));  // not stored in clear

		// With false as the second argument, delta is saved as a favourite while gamma keeps its
		// star, which gives the count of two.
		Data.Setting.SaveLogin(Login("delta", 1), false);
		Assert.Equal(2, Data.Setting.LoadAllLogins().Count(l => l.FAVORITE == 1));
	}

	[Fact]
	public void ALoginIsFavouredReplacedAndDeleted()
	{
		Data.Setting.SaveLogin(Login("alpha", 0));
		Data.Setting.SetFavoriteLogin("alpha");
		Assert.Equal(1, Data.Setting.LoadLogin("alpha").FAVORITE);
		Data.Setting.SetFavoriteLogin("alpha", false);
		Assert.Equal(0, Data.Setting.LoadLogin("alpha").FAVORITE);

		Data.Setting.Login edited = Login("alpha", 0);
		edited.HOST = "new.host";
		// Saving a login whose NAME already exists replaces that row: there is still one login,
		// now with the new host.
		Data.Setting.SaveLogin(edited, false);
		Assert.Equal("new.host", Assert.Single(Data.Setting.LoadAllLogins()).HOST);

		Data.Setting.DeleteLogin("alpha");
		Assert.Null(Data.Setting.LoadLogin("alpha"));
		Assert.Empty(Data.Setting.LoadAllLogins());
	}

	[Fact]
	public void ResourcesKeepColoursAndThePictureOrNone()
	{
		byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0, 1, 2 };
		// The colour is written as uppercase RRGGBBAA hex: 255, 128, 0, 255 becomes FF, 80, 00,
		// FF.
		string orange = syvelinMathUtility.ColorToHex(new Color32(255, 128, 0, 255));
		Assert.Equal("FF8000FF", orange);
		Data.Setting.SaveLoginResources(new Data.Setting.LoginResources { NAME = "alpha", COLOR = orange, COLORNAME = orange, TEXTURE = png });
		// A resource saved with no texture loads with a null TEXTURE.
		Data.Setting.SaveLoginResources(new Data.Setting.LoginResources { NAME = "beta" });
		Dictionary<string, Data.Setting.LoginResources> all = Data.Setting.LoadAllLoginsResources().ToDictionary(r => r.NAME);
		Assert.Equal(png, all["alpha"].TEXTURE);
		Assert.Null(all["beta"].TEXTURE);
		Assert.Equal(new Color32(255, 128, 0, 255), (Color32)syvelinMathUtility.ColorFromHex(all["alpha"].COLOR));

		Data.Setting.DeleteLoginResources("alpha");
		Assert.Equal("beta", Assert.Single(Data.Setting.LoadAllLoginsResources()).NAME);
	}

	[Fact]
	public void ResolveDataGivesTheGatewaySerial()
	{
		Data.Setting.SaveLoginResolve(new Data.Setting.LoginResolve { NAME = "alpha", DATA = "{\"serial\":\"EVE-0042\"}" });
		Assert.Equal("EVE-0042", (string)syvelin.JSON.Parse(Data.Setting.LoadLoginResolve("alpha").DATA)["serial"]);
		Assert.Null(Data.Setting.LoadLoginResolve("beta"));
		Data.Setting.DeleteLoginResolve("alpha");
		Assert.Null(Data.Setting.LoadLoginResolve("alpha"));
	}

	[Fact]
	public void LocalMd5IsKeptPerServer()
	{
		// SERVER is the key here: the second save for S1 overwrites aaa with ccc, and S2 is not
		// touched.
		Data.Setting.SaveLocalDbMd5(new Data.Setting.LocalDbMb5 { SERVER = "S1", MD5 = "aaa" });
		Data.Setting.SaveLocalDbMd5(new Data.Setting.LocalDbMb5 { SERVER = "S2", MD5 = "bbb" });
		Data.Setting.SaveLocalDbMd5(new Data.Setting.LocalDbMb5 { SERVER = "S1", MD5 = "ccc" });
		Assert.Equal("ccc", Data.Setting.LoadLocalDbMd5("S1").MD5);
		Assert.Equal("bbb", Data.Setting.LoadLocalDbMd5("S2").MD5);
		Assert.Null(Data.Setting.LoadLocalDbMd5("S3"));
		Data.Setting.DeleteLocalDbMd5("S1");
		Assert.Null(Data.Setting.LoadLocalDbMd5("S1"));
	}

	[Fact]
	public void ProjectAndImagesLoadFromTheEdenFile()
	{
		string eden = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".eden");
		try
		{
			// The .eden file is built directly with SQLite; disposing the connection at the end of
			// the block closes it before Data.Eden reads the file.
			using (SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(eden))
			{
				db.CreateTable<Data.Eden.eve_project>();
				db.Insert(new Data.Eden.eve_project { type = "objects", info = "{\"Users\":[{\"name\":\"admin\"}]}" });
				db.Insert(new Data.Eden.eve_project { type = "image", info = "./images/room.png", data = new byte[] { 1, 2, 3 } });
				// Raw SQL stores an empty value in data; the assert below expects this image to
				// load as null.
				db.Execute("INSERT INTO eve_project(type,info,data) VALUES('image','./images/empty.png','')");
			}
			Assert.Equal("admin", (string)syvelin.JSON.Parse(Data.Eden.LoadProject(eden))["Users"][0]["name"]);
			// By default a path without the leading "./" still finds the stored image; with false,
			// only the exact stored info matches.
			Assert.Equal(new byte[] { 1, 2, 3 }, Data.Eden.LoadImage(eden, "images/room.png"));
			Assert.Equal(new byte[] { 1, 2, 3 }, Data.Eden.LoadImage(eden, "./images/room.png", false));
			Assert.Null(Data.Eden.LoadImage(eden, "images/room.png", false));
			Assert.Null(Data.Eden.LoadImage(eden, "images/empty.png"));
			Assert.True(syvelin.JSON.Parse(Data.Eden.LoadProject(m_db)) == null);  // no project there
		}
		finally { File.Delete(eden); }
	}
}
