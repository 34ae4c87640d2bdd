/*
 * Reads and writes rows in local SQLite files through Mono.Data.Sqlite. Eden reads a project file
 * whose path is passed on each call, returning the objects text or an image blob from its
 * eve_project table. Setting works on one file whose path is held in the static pathDb. Create
 * builds its four tables, and each save, load and delete method opens its own connection, runs one
 * statement (SaveLogin may run two) and closes it. Login, resource and resolve names go through
 * Utility.CryptString when written, so lookups by name apply the same call to the key. Every
 * method catches any exception, writes it to the console and returns whatever result it holds at
 * that point.
 */
using System;
using System.Collections.Generic;

using System.Data;

using Mono.Data.Sqlite;

namespace syvelin.Storage 
{
    public class Data 
    {
        /// <summary>
        /// Stateless readers that take the database path as an argument instead of using
        /// Setting.pathDb.
        /// </summary>
        public static class Eden
        {
            /// <summary>
            /// Returns the INFO text of the eve_project rows whose type is 'objects', or an empty
            /// string when there is no such row or the read fails. The break ends only the inner
            /// for loop after column 0, while the outer while loop keeps reading. With several
            /// matching rows the last one wins: rows A then B yield B.
            /// </summary>
            public static string LoadProject(string pathDb)
            {
                string rtnString = string.Empty;
                try
                {
                    using SqliteConnection conn = new SqliteConnection("Data Source=" + pathDb);
                    // The using declaration disposes conn when the try block exits, including when
                    // a statement throws. That releases the connection on the failure path; the
                    // Close call at the end covers the normal path.
                    conn.Open();
                    SqliteCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "SELECT INFO FROM eve_project WHERE type='objects'";
                    SqliteDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        for (int i = 0; i < reader.VisibleFieldCount; ++i)
                        {
                            // The cast expects INFO to hold text; a NULL value throws here, and
                            // the handler below returns whatever string was read before.
                            rtnString = (string)reader.GetValue(i);
                            break;
                        }
                    }
                    reader.Close();
                    reader = null;
                    cmd.Connection = null;
                    conn.Close();
                }
                catch (Exception e)
                {
                    // The caller only gets the empty or partial string, so a missing row and a
                    // failure look the same from outside.
                    Console.WriteLine(e);
                }
                return rtnString;
            }
            /// <summary>
            /// Returns the DATA blob of the first image row whose info matches strInfo, or null.
            /// With bUseLike true, strInfo may appear anywhere inside info because of the % on both
            /// sides, so 'tree' matches 'big_tree_01'. With false, info must equal strInfo exactly.
            /// Rows with empty data are skipped by the data &lt;&gt; '' filter.
            /// </summary>
            public static byte[] LoadImage(string pathDb, string strInfo, bool bUseLike = true)
            {
                byte[] rtnData = null;
                try
                {
                    string sql = string.Empty;
                    if (bUseLike)
                    {
                        // Replace doubles each single quote, so a quote inside strInfo stays part
                        // of the quoted literal instead of ending it.
                        sql = "SELECT DATA FROM eve_project WHERE info like '%" + strInfo.Replace("'","''") + "%' AND data <> '' AND type='image'";
                    }
                    else
                    {
                        sql = "SELECT DATA FROM eve_project WHERE info='" + strInfo.Replace("'", "''") + "' AND data <> '' AND type='image'";
                    }

                    using SqliteConnection conn = new SqliteConnection("Data Source=" + pathDb);
                    conn.Open();
                    SqliteCommand cmd = conn.CreateCommand();
                    cmd.CommandText = sql;
                    SqliteDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        rtnData = (byte[])reader.GetValue(0);
                        // The break stops after the first row, so with several matches the order
                        // in which SQLite returns the rows decides which image comes back.
                        break;
                    }
                    reader.Close();
                    reader = null;
                    cmd.Connection = null;
                    conn.Close();
                }
                catch(Exception e)
                {
                    Console.WriteLine(e);
                }
                return rtnData;
            }
            
            /// <summary>
            /// Property holder mirroring the three eve_project columns type, info and data.
            /// </summary>
            public class eve_project
            {
                public eve_project() { }

                public string type { get; set; }
                public string info { get; set; }
                public byte[] data { get; set; }
            }
        }
        /// <summary>
        /// All members share the file path in _S_PATH_DB. Set pathDb before the first call, and run
        /// Create before the other methods so the tables they use exist.
        /// </summary>
        public static class Setting
        {
            private static string _S_PATH_DB = string.Empty;
            public static string pathDb { get { return _S_PATH_DB; } set { _S_PATH_DB = value; } }

            /// <summary>
            /// Runs the four CREATE TABLE IF NOT EXISTS statements on one connection, so calling it
            /// again on an existing file leaves the tables and their rows unchanged. A failure
            /// stops the remaining statements: if the LOGIN statement throws, LOGINRESOURCES and
            /// LOGINRESOLVE are not created in that call.
            /// </summary>
            public static void Create()
            {
                try
                {
                    string connectionString = "Data Source=" + _S_PATH_DB;
                    using SqliteConnection conn = new SqliteConnection(connectionString);
                    conn.Open();
                    SqliteCommand cmd = conn.CreateCommand();
                    cmd.CommandText = LocalDbMb5.SQL_CREATE;
                    cmd.ExecuteNonQuery();
                    cmd.Connection = null;

                    cmd = conn.CreateCommand();
                    cmd.CommandText = Login.SQL_CREATE;
                    cmd.ExecuteNonQuery();
                    cmd.Connection = null;

                    cmd = conn.CreateCommand();
                    cmd.CommandText = LoginResources.SQL_CREATE;
                    cmd.ExecuteNonQuery();
                    cmd.Connection = null;

                    cmd = conn.CreateCommand();
                    cmd.CommandText = LoginResolve.SQL_CREATE;
                    cmd.ExecuteNonQuery();
                    cmd.Connection = null;

                    conn.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }

            /// <summary>
            /// Inserts the login, or replaces the row with the same stored NAME, since NAME is the
            /// primary key. When bOnlyOneFavorite is true and login.FAVORITE is above zero, every
            /// row's FAVORITE is first reset to 0, so the saved login ends up as the only
            /// favourite. Saving with FAVORITE 0 leaves the other favourites as they are.
            /// </summary>
            public static void SaveLogin(Login login, bool bOnlyOneFavorite = true)
            {
                try
                {
                    string connectionString = "Data Source=" + _S_PATH_DB;
                    using SqliteConnection conn = new SqliteConnection(connectionString);
                    conn.Open();

                    SqliteCommand cmd = null;

                    if (bOnlyOneFavorite)
                    {
                        cmd = conn.CreateCommand();
                        if (login.FAVORITE > 0)
                        {
                            // This reset must run before the insert; in the other order it would
                            // also clear the flag on the login just saved.
                            cmd.CommandText = "UPDATE LOGIN SET FAVORITE=0";
                            cmd.ExecuteNonQuery();
                            cmd.Connection = null;
                        }
                    }

                    cmd = conn.CreateCommand();
                    // FAVORITE is an int and is concatenated as a numeric literal, for example 1.
                    // NAME, HOST, USER and PASSWORD go in as parameters after passing through
                    // Utility.CryptString.
                    cmd.CommandText = "INSERT OR REPLACE INTO LOGIN(NAME,HOST,USER,PASSWORD,FAVORITE) VALUES(@NAME,@HOST,@USER,@PASSWORD," 
                                                                                                                 + login.FAVORITE + ")";
                    cmd.Parameters.AddWithValue("@NAME", Utility.CryptString(login.NAME));
                    cmd.Parameters.AddWithValue("@HOST", Utility.CryptString(login.HOST));
                    cmd.Parameters.AddWithValue("@USER", Utility.CryptString(login.USER));
                    cmd.Parameters.AddWithValue("@PASSWORD", Utility.CryptString(login.PASSWORD));
                    cmd.ExecuteNonQuery();
                    cmd.Connection = null;
                    conn.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            /// <summary>
            /// Inserts or replaces the resource row keyed by the Utility.CryptString form of NAME.
            /// COLOR and COLORNAME fall back to empty strings because their columns are NOT NULL,
            /// so a resource without a colour still saves.
            /// </summary>
            public static void SaveLoginResources(LoginResources oResources)
            {
                try
                {
                    string connectionString = "Data Source=" + _S_PATH_DB;
                    using SqliteConnection conn = new SqliteConnection(connectionString);
                    conn.Open();
                    
                    SqliteCommand cmd = null;

                    cmd = conn.CreateCommand();
                    cmd.CommandText = "INSERT OR REPLACE INTO LOGINRESOURCES(NAME,COLOR,COLORNAME,TEXTURE) VALUES(@NAME,@COLOR,@COLORNAME,@TEXTURE)";
                    cmd.Parameters.AddWithValue("@NAME", Utility.CryptString(oResources.NAME));
                    cmd.Parameters.AddWithValue("@COLOR", oResources.COLOR ?? string.Empty);
                    cmd.Parameters.AddWithValue("@COLORNAME", oResources.COLORNAME ?? string.Empty);

                    // TEXTURE is the only nullable column of this table. A present texture is
                    // bound as a binary parameter sized to its length (a 1024-byte array gets size
                    // 1024). A missing one is bound as a zero-size binary parameter whose value is
                    // null.
                    if (oResources.TEXTURE != null)
                    {
                        cmd.Parameters.Add("@TEXTURE", DbType.Binary, oResources.TEXTURE.Length).Value = oResources.TEXTURE;
                    }
                    else
                    {
                        cmd.Parameters.Add("@TEXTURE", DbType.Binary, 0).Value = null;
                    }
                    
                    cmd.ExecuteNonQuery();
                    cmd.Connection = null;
                    conn.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            /// <summary>
            /// Inserts or replaces the resolve row for NAME. Both NAME and DATA pass through
            /// Utility.CryptString, and LoadLoginResolve applies Utility.DecryptString to DATA when
            /// reading.
            /// </summary>
            public static void SaveLoginResolve(LoginResolve oResolve)
            {
                try
                {
                    string connectionString = "Data Source=" + _S_PATH_DB;
                    using SqliteConnection conn = new SqliteConnection(connectionString);
                    conn.Open();

                    SqliteCommand cmd = null;

                    cmd = conn.CreateCommand();
                    cmd.CommandText = "INSERT OR REPLACE INTO LOGINRESOLVE(NAME,DATA) VALUES(@NAME,@DATA)";
                    cmd.Parameters.AddWithValue("@NAME", Utility.CryptString(oResolve.NAME));
                    cmd.Parameters.AddWithValue("@DATA", Utility.CryptString(oResolve.DATA));
                    
                    cmd.ExecuteNonQuery();
                    cmd.Connection = null;
                    conn.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            
            /// <summary>
            /// Deletes by the Utility.CryptString form of name; a name with no row deletes nothing
            /// and raises no error. The matching LOGINRESOURCES and LOGINRESOLVE rows stay in place
            /// and have their own delete methods.
            /// </summary>
            public static void DeleteLogin(string name)
            {
                try
                {
                    string connectionString = "Data Source=" + _S_PATH_DB;
                    using SqliteConnection conn = new SqliteConnection(connectionString);
                    conn.Open();

                    SqliteCommand cmd = null;

                    cmd = conn.CreateCommand();
                    cmd.CommandText = "DELETE FROM LOGIN WHERE NAME=@NAME";
                    cmd.Parameters.AddWithValue("@NAME", Utility.CryptString(name));

                    cmd.ExecuteNonQuery();
                    cmd.Connection = null;
                    conn.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            /// <summary>
            /// Removes only the LOGINRESOURCES row for the name, matched through the same
            /// Utility.CryptString call used when saving.
            /// </summary>
            public static void DeleteLoginResources(string name)
            {
                try
                {
                    string connectionString = "Data Source=" + _S_PATH_DB;
                    using SqliteConnection conn = new SqliteConnection(connectionString);
                    conn.Open();

                    SqliteCommand cmd = null;

                    cmd = conn.CreateCommand();
                    cmd.CommandText = "DELETE FROM LOGINRESOURCES WHERE NAME=@NAME";
                    cmd.Parameters.AddWithValue("@NAME", Utility.CryptString(name));

                    cmd.ExecuteNonQuery();
                    cmd.Connection = null;
                    conn.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            /// <summary>
            /// Removes only the LOGINRESOLVE row for the name, matched the same way as in the other
            /// delete methods.
            /// </summary>
            public static void DeleteLoginResolve(string name)
            {
                try
                {
                    string connectionString = "Data Source=" + _S_PATH_DB;
                    using SqliteConnection conn = new SqliteConnection(connectionString);
                    conn.Open();

                    SqliteCommand cmd = null;

                    cmd = conn.CreateCommand();
                    cmd.CommandText = "DELETE FROM LOGINRESOLVE WHERE NAME=@NAME";
                    cmd.Parameters.AddWithValue("@NAME", Utility.CryptString(name));

                    cmd.ExecuteNonQuery();
                    cmd.Connection = null;
                    conn.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }

            /// <summary>
            /// Writes 1 or 0 into FAVORITE for one login and leaves the other rows alone. SaveLogin
            /// resets all rows first, but this method does not, so two calls with true leave two
            /// favourites.
            /// </summary>
            public static void SetFavoriteLogin(string name, bool bFavorite = true)
            {
                try
                {
                    string connectionString = "Data Source=" + _S_PATH_DB;
                    using SqliteConnection conn = new SqliteConnection(connectionString);
                    conn.Open();

                    SqliteCommand cmd = null;

                    cmd = conn.CreateCommand();
                    cmd.CommandText = "UPDATE LOGIN SET FAVORITE=" + (bFavorite ? "1" : "0") + " WHERE NAME=@NAME";
                    cmd.Parameters.AddWithValue("@NAME", Utility.CryptString(name));

                    cmd.ExecuteNonQuery();
                    cmd.Connection = null;
                    conn.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }

            /// <summary>
            /// Looks up one login by the Utility.CryptString form of name and passes HOST, USER and
            /// PASSWORD through Utility.DecryptString. isAlive turns true once any column is read,
            /// which means at least one row came back. With no row, the empty Login made before the
            /// loop is replaced by null. NAME is set from the argument because the query does not
            /// select it.
            /// </summary>
            public static Login LoadLogin(string name)
            {
                Login rtnLogin = null;
                try
                {
                    bool isAlive = false;

                    string connectionString = "Data Source=" + _S_PATH_DB;
                    using SqliteConnection conn = new SqliteConnection(connectionString);
                    conn.Open();
                    SqliteCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "SELECT HOST,USER,PASSWORD,FAVORITE FROM LOGIN WHERE NAME=@NAME";
                    cmd.Parameters.AddWithValue("@NAME", Utility.CryptString(name));
                    SqliteDataReader reader = cmd.ExecuteReader();
                    rtnLogin = new Login();
                    while (reader.Read())
                    {
                        // Columns are matched by name rather than position, so the order of the
                        // SELECT list can change without breaking this loop.
                        for (int i = 0; i < reader.VisibleFieldCount; ++i)
                        {
                            if (reader.GetName(i) == "HOST")
                            {
                                rtnLogin.HOST = Utility.DecryptString((string)reader.GetValue(i));
                            }
                            else if (reader.GetName(i) == "USER")
                            {
                                rtnLogin.USER = Utility.DecryptString((string)reader.GetValue(i));
                            }
                            else if (reader.GetName(i) == "PASSWORD")
                            {
                                rtnLogin.PASSWORD = Utility.DecryptString((string)reader.GetValue(i));
                            }
                            else if (reader.GetName(i) == "FAVORITE")
                            {
                                // FAVORITE has DEFAULT 0 in the schema, and SaveLogin always
                                // writes a number into it.
                                rtnLogin.FAVORITE = reader.GetInt32(i);
                            }
                            isAlive = true;
                        }
                    }
                    reader.Close();
                    cmd.Connection = null;
                    conn.Close();

                    if (isAlive)
                    {
                        rtnLogin.NAME = name;
                    }
                    else
                    {
                        rtnLogin = null;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                return rtnLogin;
            }
            
            /// <summary>
            /// Returns every LOGINRESOURCES row as a LoginResources. NAME passes through
            /// Utility.DecryptString, and the colour fields stay as stored. SELECT * yields columns
            /// for each row, so isAlive is set and each row is added. The list is empty when the
            /// table is empty, and after an error it holds the rows read before the error.
            /// </summary>
            public static List<LoginResources> LoadAllLoginsResources()
            {
                List<LoginResources> oRtnLoginResrouces = new List<LoginResources>();
                try
                {
                    bool isAlive = false;

                    string connectionString = "Data Source=" + _S_PATH_DB;
                    using SqliteConnection conn = new SqliteConnection(connectionString);
                    conn.Open();
                    SqliteCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "SELECT * FROM LOGINRESOURCES";
                    SqliteDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        LoginResources oResources = new LoginResources();
                        isAlive = false;
                        for (int i = 0; i < reader.VisibleFieldCount; ++i)
                        {
                            if (reader.GetName(i) == "NAME")
                            {
                                oResources.NAME = Utility.DecryptString((string)reader.GetValue(i));
                            }
                            else if (reader.GetName(i) == "COLOR")
                            {
                                oResources.COLOR = (string)reader.GetValue(i);
                            }
                            else if (reader.GetName(i) == "COLORNAME")
                            {
                                oResources.COLORNAME = (string)reader.GetValue(i);
                            }
                            else if (reader.GetName(i) == "TEXTURE")
                            {
                                // TEXTURE is checked for NULL before the cast because
                                // SaveLoginResources can store a row without one. The colour
                                // columns are NOT NULL and are cast directly.
                                if (reader.IsDBNull(i))
                                {
                                    oResources.TEXTURE = null;
                                }
                                else
                                {
                                    oResources.TEXTURE = (byte[])reader.GetValue(i);
                                }
                            }
                            isAlive = true;
                        }
                        if (isAlive)
                        {
                            oRtnLoginResrouces.Add(oResources);
                        }
                        else
                        {
                            oResources = null;
                        }
                    }
                    reader.Close();
                    cmd.Connection = null;
                    conn.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                return oRtnLoginResrouces;
            }
            /// <summary>
            /// Returns every login with favourites first, because of ORDER BY FAVORITE DESC: rows
            /// with FAVORITE 1, 0, 1 come back as 1, 1, 0. Ties come in whatever order SQLite
            /// returns them.
            /// </summary>
            public static List<Login> LoadAllLogins()
            {
                List<Login> rtnLogins = new List<Login>();
                try
                {
                    bool isAlive = false;

                    string connectionString = "Data Source=" + _S_PATH_DB;
                    using SqliteConnection conn = new SqliteConnection(connectionString);
                    conn.Open();
                    SqliteCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "SELECT * FROM LOGIN ORDER BY FAVORITE DESC";
                    SqliteDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        // A new Login and a reset isAlive for each row keep entries in the list
                        // from sharing values with the previous row.
                        Login login = new Login();
                        isAlive = false;
                        for (int i = 0; i < reader.VisibleFieldCount; ++i)
                        {
                            if (reader.GetName(i) == "NAME")
                            {
                                login.NAME = Utility.DecryptString((string)reader.GetValue(i));
                            }
                            else if (reader.GetName(i) == "HOST")
                            {
                                login.HOST = Utility.DecryptString((string)reader.GetValue(i));
                            }
                            else if (reader.GetName(i) == "USER")
                            {
                                login.USER = Utility.DecryptString((string)reader.GetValue(i));
                            }
                            else if (reader.GetName(i) == "PASSWORD")
                            {
                                login.PASSWORD = Utility.DecryptString((string)reader.GetValue(i));
                            }
                            else if (reader.GetName(i) == "FAVORITE")
                            {
                                login.FAVORITE = reader.GetInt32(i);
                            }
                            isAlive = true;
                        }
                        if (isAlive)
                        {
                            rtnLogins.Add(login);
                        }
                        else
                        {
                            login = null;
                        }
                    }
                    reader.Close();
                    cmd.Connection = null;
                    conn.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                return rtnLogins;
            }
            /// <summary>
            /// Follows the same pattern as LoadLogin. It returns null when no row has the
            /// Utility.CryptString form of name. Otherwise it returns DATA passed through
            /// Utility.DecryptString, with NAME copied from the argument.
            /// </summary>
            public static LoginResolve LoadLoginResolve(string name)
            {
                LoginResolve rtnLoginResolve = null;
                try
                {
                    bool isAlive = false;

                    string connectionString = "Data Source=" + _S_PATH_DB;
                    using SqliteConnection conn = new SqliteConnection(connectionString);
                    conn.Open();
                    SqliteCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "SELECT DATA FROM LOGINRESOLVE WHERE NAME=@NAME";
                    cmd.Parameters.AddWithValue("@NAME", Utility.CryptString(name));
                    SqliteDataReader reader = cmd.ExecuteReader();
                    rtnLoginResolve = new LoginResolve();
                    while (reader.Read())
                    {
                        for (int i = 0; i < reader.VisibleFieldCount; ++i)
                        {
                            if (reader.GetName(i) == "DATA")
                            {
                                rtnLoginResolve.DATA = Utility.DecryptString((string)reader.GetValue(i));
                            }
                            isAlive = true;
                        }
                    }
                    reader.Close();
                    cmd.Connection = null;
                    conn.Close();

                    if (isAlive)
                    {
                        rtnLoginResolve.NAME = name;
                    }
                    else
                    {
                        rtnLoginResolve = null;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                return rtnLoginResolve;
            }

            /// <summary>
            /// Stores the MD5 text for a server key and replaces any earlier value, so each SERVER
            /// keeps one entry. Unlike the login tables, the key is stored as given, not passed
            /// through Utility.CryptString. Null fields become empty strings before binding; SERVER
            /// is NOT NULL in the schema.
            /// </summary>
            public static void SaveLocalDbMd5(LocalDbMb5 localDbMd5)
            {
                try
                {
                    string connectionString = "Data Source=" + _S_PATH_DB;
                    using SqliteConnection conn = new SqliteConnection(connectionString);
                    conn.Open();

                    SqliteCommand cmd = null;

                    cmd = conn.CreateCommand();
                    cmd.CommandText = "INSERT OR REPLACE INTO LOCALDBMD5(SERVER,MD5) VALUES(@SERVER,@MD5)";
                    cmd.Parameters.AddWithValue("@SERVER", localDbMd5.SERVER ?? string.Empty);
                    cmd.Parameters.AddWithValue("@MD5", localDbMd5.MD5 ?? string.Empty);

                    cmd.ExecuteNonQuery();
                    cmd.Connection = null;
                    conn.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            /// <summary>
            /// Returns a LocalDbMb5 holding the stored MD5 for strSerialServer, or null when there
            /// is no row. A null argument is mapped to an empty string in the query, the same way
            /// SaveLocalDbMd5 maps it when saving.
            /// </summary>
            public static LocalDbMb5 LoadLocalDbMd5(string strSerialServer)
            {
                LocalDbMb5 rtnLocalDbMd5 = null;
                try
                {
                    bool isAlive = false;

                    string connectionString = "Data Source=" + _S_PATH_DB;
                    using SqliteConnection conn = new SqliteConnection(connectionString);
                    conn.Open();
                    SqliteCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "SELECT MD5 FROM LOCALDBMD5 WHERE SERVER=@SERVER";
                    cmd.Parameters.AddWithValue("@SERVER", strSerialServer ?? string.Empty);
                    SqliteDataReader reader = cmd.ExecuteReader();
                    rtnLocalDbMd5 = new LocalDbMb5();
                    // SERVER is the primary key, so at most one row matches and this loop runs
                    // zero or one time.
                    while (reader.Read())
                    {
                        rtnLocalDbMd5.MD5 = (string)reader.GetValue(0);
                        isAlive = true;
                    }
                    reader.Close();
                    cmd.Connection = null;
                    conn.Close();

                    if (isAlive)
                    {
                        rtnLocalDbMd5.SERVER = strSerialServer;
                    }
                    else
                    {
                        rtnLocalDbMd5 = null;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                return rtnLocalDbMd5;
            }
            /// <summary>
            /// Deletes the entry for the server key, mapping a null argument the same way the save
            /// and load methods do.
            /// </summary>
            public static void DeleteLocalDbMd5(string strSerialServer)
            {
                try
                {
                    string connectionString = "Data Source=" + _S_PATH_DB;
                    using SqliteConnection conn = new SqliteConnection(connectionString);
                    conn.Open();

                    SqliteCommand cmd = null;

                    cmd = conn.CreateCommand();
                    cmd.CommandText = "DELETE FROM LOCALDBMD5 WHERE SERVER=@SERVER";
                    cmd.Parameters.AddWithValue("@SERVER", strSerialServer ?? string.Empty);

                    cmd.ExecuteNonQuery();
                    cmd.Connection = null;
                    conn.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }

            /// <summary>
            /// One LOCALDBMD5 row: a server key and its MD5 text. SQL_CREATE supplies the schema
            /// that Create runs.
            /// </summary>
            public class LocalDbMb5
            {
                public LocalDbMb5() { }

                public string SERVER { get; set; }
                public string MD5 { get; set; }

                public static string SQL_CREATE
                {
                    get
                    {
                        return "CREATE TABLE IF NOT EXISTS LOCALDBMD5(SERVER TEXT PRIMARY KEY NOT NULL,MD5 TEXT)";
                    }
                }
            }
            /// <summary>
            /// In-memory form of one LOGIN row with plain values. Setting passes NAME, HOST, USER
            /// and PASSWORD through Utility.CryptString or Utility.DecryptString when they move to
            /// or from the table. SaveLogin treats FAVORITE above zero as favourite, and
            /// SetFavoriteLogin writes 1 or 0.
            /// </summary>
            public class Login
            {
                public Login() { }

                public string NAME { get; set; }
                public string HOST { get; set; }
                public string USER { get; set; }
                public string PASSWORD { get; set; }
                public int FAVORITE { get; set; }

                public static string SQL_CREATE
                {
                    get
                    {
                        return "CREATE TABLE IF NOT EXISTS LOGIN(NAME TEXT PRIMARY KEY NOT NULL,HOST TEXT NOT NULL,USER TEXT NOT NULL,PASSWORD TEXT NOT NULL,FAVORITE INTEGER DEFAULT 0)";
                    }
                }
            }
            public class LoginResources
            {
                public LoginResources() { }

                public string NAME { get; set; }
                public string COLOR { get; set; }
                public string COLORNAME { get; set; }
                public byte[] TEXTURE { get; set; }
                public string SERIAL { get; set; }

                public static string SQL_CREATE
                {
                    get
                    {
                        return "CREATE TABLE IF NOT EXISTS LOGINRESOURCES(NAME TEXT PRIMARY KEY NOT NULL,COLOR TEXT NOT NULL,COLORNAME TEXT NOT NULL,TEXTURE BLOB)";
                    }
                }
            }
            /// <summary>
            /// One LOGINRESOLVE row: a login name and a DATA text value, which the schema allows to
            /// be NULL.
            /// </summary>
            public class LoginResolve
            {
                public LoginResolve() { }

                public string NAME { get; set; }
                public string DATA { get; set; }

                public static string SQL_CREATE
                {
                    get
                    {
                        return "CREATE TABLE IF NOT EXISTS LOGINRESOLVE(NAME TEXT PRIMARY KEY NOT NULL,DATA TEXT DEFAULT NULL)";
                    }
                }
            }
        }
    }
}
