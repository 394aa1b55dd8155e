/*
 * These tests drive the data source editor through its named fields and check what it moves into
 * the connection to save. They cover placeholders over stored ciphertext, the add-in handler and
 * the header rows. They also check what EncryptConParams, serialization and CopyTo keep or drop.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using SelsaZa.Data;
using Sherpa.BSTierInterface;
using Sherpa.SherpaBSTier;
using Topos.TPDBConnection;
using Xunit;

namespace ToposTableExportAS400DB.Tests
{
	public class DataSourceTests
	{
		/// <summary>
		/// The editor shows this text in place of a value stored only as ciphertext.
		/// </summary>
		private const string Placeholder = "(Encrypted - Change fixed value if you wish)";
		/// <summary>
		/// Encrypt uses a static key, so this provider decrypts ciphertext made by any other
		/// provider instance.
		/// </summary>
		private static readonly ProviderExportAS400 mProvider = new ProviderExportAS400();

		/// <summary>
		/// The add-in's editor set up on a connection, as the host's data source dialog does.
		/// </summary>
		private static IDataSourceUser Editor(DBConAS400 edited)
		{
			BSTier tier = AddInTests.NewTier();
			tier.EstablishProvider(edited);
			IDataSourceUser editor = ((IBstAddInProviderSupplied)tier).GetDataSourceUser();
			editor.EditorInitialize(tier.CurrentProvider);
			editor.EditorInitSourceHandler(edited);
			return editor;
		}

		private static Control Field(IDataSourceUser editor, string name)
		{
			// The lookup is by control name among the editor's direct children. An unknown name
			// returns null, and the caller's use then throws.
			return ((Control)editor).Controls[name];
		}

		private static void Check(IDataSourceUser editor, string name, bool check)
		{
			((CheckBox)Field(editor, name)).Checked = check;
		}

		/// <summary>
		/// This is the same round trip the host makes through its connection file, kept in memory.
		/// </summary>
		internal static DBConAS400 SaveAndRead(DBConAS400 connection)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				connection.Serialize(stream);
				stream.Position = 0;
				return (DBConAS400)new BinaryFormatter().Deserialize(stream);
			}
		}

		/// <summary>
		/// Typed values land in the connection passed to EditorTestInitialize, not in the edited
		/// copy. That connection's user server is cleared and its override is dropped. The header
		/// masks the password as "******" and the encrypted user as "(Encrypted)".
		/// </summary>
		[Fact]
		public void EditorMovesTypedValuesIntoTheConnectionToSave()
		{
			DBConAS400 edited = new DBConAS400 { ConnectionHandler = SourceHandler.EditorReplaceable, IsPWEncrypt = false };
			IDataSourceUser editor = Editor(edited);
			Field(editor, "txtDBServer").Text = "as400.db";
			Field(editor, "txtDBUser").Text = "qsecofr";
			Field(editor, "txtPassword").Text = "secret";
			Field(editor, "txtDBName").Text = "MYLIB";
			Check(editor, "cbxDBUserEncrypt", true);
			DBConAS400 saved = new DBConAS400 { IsServerUserOverride = true, ServerUser = "other", IsPWMustEnter = true };

			Assert.Null(editor.EditorTestInitialize(saved));
			Assert.Equal(new object[] { "as400.db", "qsecofr", true, "secret", "MYLIB", SourceHandler.EditorReplaceable },
				new object[] { saved.Server, saved.Username, saved.IsUsernameEncrypt, saved.PW, saved.OptParam, saved.ConnectionHandler });
			Assert.Equal("", saved.ServerUser);
			Assert.False(saved.HasUserOverride());
			Assert.False(editor.IsDirty);
			Assert.Equal(new[] { "Database Server :", "Database User :", "Database Password :", "Database Name :" }, editor.EditorGetDSHdrPrompts());
			Assert.Equal(new[] { "as400.db", "(Encrypted)", "******", "MYLIB" }, editor.EditorGetDSHdrInfo());
			Assert.Contains(" Server -      as400.db \n", editor.EditorGetConnectionParams(saved));
		}

		/// <summary>
		/// With no user name and no ciphertext, the editor refuses and leaves saved untouched. Once
		/// the user name and password exist only as ciphertext, the same check passes and the
		/// values are copied.
		/// </summary>
		[Fact]
		public void EditorRefusesAnEmptyFixedItemUnlessItsCiphertextIsStored()
		{
			DBConAS400 edited = new DBConAS400 { ConnectionHandler = SourceHandler.EditorReplaceable, Server = "as400.db", PW = "secret" };
			DBConAS400 saved = new DBConAS400();

			Assert.Equal("At least one Fixed data source item is empty", Editor(edited).EditorTestInitialize(saved));
			Assert.Equal("", saved.Server);

			edited.IsUsernameEncrypt = true;
			edited.UsernameEncrypt = mProvider.Encrypt("qsecofr");
			edited.PW = null;
			edited.PWEncrypt = mProvider.Encrypt("secret");
			Assert.Null(Editor(edited).EditorTestInitialize(saved));
			Assert.Equal("as400.db", saved.Server);
		}

		/// <summary>
		/// The placeholder hides the password mask so it can be read. Unchecking encryption clears
		/// the field, and checking it again brings the placeholder back without touching the
		/// ciphertext. The header columns are server, user, password and name.
		/// </summary>
		[Fact]
		public void EditorShowsPlaceholdersForStoredCiphertextAndAddinValues()
		{
			DBConAS400 edited = new DBConAS400 { ConnectionHandler = SourceHandler.EditorReplaceable, IsServerEncrypt = true,
				ServerEncrypt = mProvider.Encrypt("as400.db"), PW = null, PWEncrypt = mProvider.Encrypt("secret") };
			IDataSourceUser editor = Editor(edited);
			TextBox password = (TextBox)Field(editor, "txtPassword");

			Assert.Equal(Placeholder, Field(editor, "txtDBServer").Text);
			Assert.Equal(Placeholder, password.Text);
			Assert.Equal('\0', password.PasswordChar);
			Check(editor, "cbxDBServerEncrypt", false);
			Assert.Equal("", Field(editor, "txtDBServer").Text);
			Check(editor, "cbxDBServerEncrypt", true);
			Assert.Equal(Placeholder, Field(editor, "txtDBServer").Text);
			Assert.Equal("as400.db", mProvider.Decrypt(edited.ServerEncrypt));
			Assert.Equal(new[] { "(Encrypted)", "", "(Encrypted)", "" }, editor.EditorGetDSHdrInfo());

			editor.EditorInitSourceHandler(new DBConAS400 { ConnectionHandler = SourceHandler.Addin });
			Assert.Equal("(Supplied by Addin)", Field(editor, "txtDBUser").Text);
			Assert.False(Field(editor, "txtDBUser").Enabled);
			Assert.Equal("Supplied by AddIn. ", editor.EditorGetDSHdrInfo()[2]);
		}

		/// <summary>
		/// Typing a new server or database name drops that item's old ciphertext and its user
		/// value. IsDirty starts true here and is false after both are typed.
		/// </summary>
		[Fact]
		public void TypingAFixedValueDropsItsCiphertextAndUserValue()
		{
			DBConAS400 edited = new DBConAS400 { ConnectionHandler = SourceHandler.EditorReplaceable,
				IsServerEncrypt = true, ServerEncrypt = mProvider.Encrypt("old.db"), ServerUser = "user.db",
				IsOptParamEncrypt = true, OptParamEncrypt = mProvider.Encrypt("OLDLIB"), DBNameUser = "USERLIB" };
			IDataSourceUser editor = Editor(edited);
			Assert.True(editor.IsDirty);

			Field(editor, "txtDBServer").Text = "as400.db";
			Field(editor, "txtDBName").Text = "MYLIB";

			Assert.Equal(new object[] { "as400.db", null, "", "MYLIB", null, "" },
				new object[] { edited.Server, edited.ServerEncrypt, edited.ServerUser, edited.OptParam, edited.OptParamEncrypt, edited.DBNameUser });
			Assert.False(editor.IsDirty);
		}

		/// <summary>
		/// Flagged items keep only ciphertext and come back with empty plain values. The unflagged
		/// user name stays plain with no ciphertext. The password comes back only as ciphertext.
		/// </summary>
		[Fact]
		public void SavedConnectionKeepsOnlyCiphertextAndReadsBack()
		{
			DBConAS400 connection = new DBConAS400 { ConnectionHandler = SourceHandler.EditorReplaceable, Server = "as400.db",
				IsServerEncrypt = true, Username = "qsecofr", PW = "secret", OptParam = "MYLIB", IsOptParamEncrypt = true, IsPWMustEnter = true };
			mProvider.EncryptConParams(connection);
			DBConAS400 read = SaveAndRead(connection);

			Assert.Equal(new object[] { "", "", "qsecofr", null, SourceHandler.EditorReplaceable, true },
				new object[] { read.Server, read.OptParam, read.Username, read.PW, read.ConnectionHandler, read.IsPWMustEnter });
			Assert.Equal("as400.db", mProvider.Decrypt(read.ServerEncrypt));
			Assert.Equal("MYLIB", mProvider.Decrypt(read.OptParamEncrypt));
			Assert.Equal("secret", mProvider.Decrypt(read.PWEncrypt));
			Assert.Null(read.UsernameEncrypt);
		}

		/// <summary>
		/// With Server not flagged, its old ciphertext is cleared. The flagged user name, being
		/// empty, keeps its stored array by reference. The plain password never reaches the saved
		/// bytes, and the read connection has IsPWEncrypt set and no plain password.
		/// </summary>
		[Fact]
		public void EncryptionClearsStaleCiphertextKeepsItForEmptyValuesAndAlwaysTreatsThePasswordAsEncrypted()
		{
			byte[] stored = mProvider.Encrypt("qsecofr");
			DBConAS400 connection = new DBConAS400 { Server = "as400.db", ServerEncrypt = mProvider.Encrypt("old.db"),
				IsUsernameEncrypt = true, UsernameEncrypt = stored, IsPWEncrypt = false, PW = "secret" };
			mProvider.EncryptConParams(connection);

			Assert.Null(connection.ServerEncrypt);
			Assert.Same(stored, connection.UsernameEncrypt);
			Assert.Null(connection.PWEncrypt);

			using (MemoryStream stream = new MemoryStream())
			{
				connection.Serialize(stream);
				Assert.DoesNotContain("secret", System.Text.Encoding.UTF8.GetString(stream.ToArray()));
			}
			DBConAS400 read = SaveAndRead(connection);
			Assert.True(read.IsPWEncrypt);
			Assert.Null(read.PW);
			Assert.Equal("as400.db", read.Server);
		}

		/// <summary>
		/// CopyTo drops the server ciphertext of a plain server and copies the user ciphertext into
		/// a new array with equal bytes. The copy reports a user override where a default
		/// connection doesn't. An encrypted user name counts as critical encryption; an encrypted
		/// server alone does not.
		/// </summary>
		[Fact]
		public void CopyOverrideAndCriticalEncryptionRules()
		{
			DBConAS400 source = new DBConAS400 { ConnectionHandler = SourceHandler.EditorReplaceable, CompanyName = "Lab",
				Server = "as400.db", IsUsernameEncrypt = true, UsernameEncrypt = mProvider.Encrypt("qsecofr"),
				ServerEncrypt = mProvider.Encrypt("old.db"), IsPWMustEnter = true };
			DBConAS400 copy = new DBConAS400();
			source.CopyTo(copy);

			Assert.Equal(new object[] { SourceHandler.EditorReplaceable, "Lab", "as400.db", true, null },
				new object[] { copy.ConnectionHandler, copy.CompanyName, copy.Server, copy.IsPWMustEnter, copy.ServerEncrypt });
			Assert.Equal(source.UsernameEncrypt, copy.UsernameEncrypt);
			Assert.NotSame(source.UsernameEncrypt, copy.UsernameEncrypt);
			Assert.True(copy.HasUserOverride());
			Assert.False(new DBConAS400().HasUserOverride());
			Assert.True(copy.IsCriticalEncryption);
			Assert.False(new DBConAS400 { IsServerEncrypt = true }.IsCriticalEncryption);
		}
	}
}
