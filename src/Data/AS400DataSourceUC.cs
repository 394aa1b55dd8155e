/*
 * Provides a WinForms control for editing one DBConAS400 connection: server name, user name,
 * password and optional parameters, each with an encrypt checkbox. EditorInitialize switches on
 * editor mode, and EditorInitSourceHandler binds the connection and fills the controls. After
 * that, the TextChanged and CheckedChanged handlers write the user's edits straight back onto that
 * shared connection object. The mInitializing flag keeps text set by code from being written back
 * as if the user had typed it. EditorInitSourceHandler must run before any handler, the header
 * methods or EditorTestInitialize, because they all dereference mDbConAS400.
 */
using System;
using Sherpa.SherpaBSTier;
using Topos.DatabaseTypes;
using Topos.TPDataTier;
using Topos.TPDBConnection;

namespace SelsaZa.Data
{
	/// <summary>
	/// Summary description for AS400DataSourceUC.
	/// </summary>
	public class AS400DataSourceUC : System.Windows.Forms.UserControl, IDataSourceUser
	{
		/// <summary>
		/// The connection being edited, set by EditorInitSourceHandler; the event handlers change
		/// this object in place rather than a copy.
		/// </summary>
		private DBConAS400 mDbConAS400;
		/// <summary>
		/// Set only by EditorInitialize; the text handlers write back to the connection only while
		/// this is true.
		/// </summary>
		private bool mEditor;
		/// <summary>
		/// Raised while code assigns control values, so the resulting change events do not write
		/// placeholder text back into the connection.
		/// </summary>
		private bool mInitializing;
		private ProviderAS400 mProviderAS400;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.CheckBox cbxDBPasswordEncrypt;
		private System.Windows.Forms.CheckBox cbxDBNameEncrypt;
		private System.Windows.Forms.CheckBox cbxDBUserEncrypt;
		private System.Windows.Forms.CheckBox cbxDBServerEncrypt;
		private System.Windows.Forms.TextBox txtDBUser;
		private System.Windows.Forms.Label lblPasswordPrompt;
		private System.Windows.Forms.Label lblDBServerPrompt;
		private System.Windows.Forms.Label lblDBNamePrompt;
		private System.Windows.Forms.Label lblDBUserPrompt;
		private System.Windows.Forms.TextBox txtDBServer;
		private System.Windows.Forms.TextBox txtDBName;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;

		public AS400DataSourceUC()
		{
			InitializeComponent();
		}

		#region IDataSourceUser Members
		public DBConAS400 DbConAS400Ref
		{
			get
			{
				return mDbConAS400;
			}
		}

		/// <summary>
		/// Only the four user-override fields count, so edits to the fixed Server, Username, PW or
		/// OptParam values leave this false unless an override is also set.
		/// </summary>
		public bool IsDirty
		{
			get
			{
				if (mDbConAS400.ServerUser == "" && mDbConAS400.UsernameUser == "" 
					&& mDbConAS400.PWUser == "" && mDbConAS400.DBNameUser == "")
					return false;
				
				return true;
			}
		}

		public void InitializeForUserSelections(ProviderAS400 providerDBConAS400, DBConAS400 dbCon)
		{
		}

		public string GetStatus()
		{
			return "";
		}
		#endregion

		#region IDataSourceUser Editor Members
		public void EditorInitialize(Provider provider)
		{
			mProviderAS400 = (ProviderAS400)provider;
			mEditor = true;
		}

		public void EditorInitSourceHandler(DBConnection dbCon)
		{
			mDbConAS400 = (DBConAS400)dbCon;

			// Setting Checked raises CheckedChanged, which would otherwise write the flags back
			// and redraw the text boxes during setup.
			mInitializing = true;
			cbxDBNameEncrypt.Checked = mDbConAS400.IsOptParamEncrypt;
			cbxDBServerEncrypt.Checked = mDbConAS400.IsServerEncrypt;
			cbxDBUserEncrypt.Checked = mDbConAS400.IsUsernameEncrypt;
			cbxDBPasswordEncrypt.Checked = mDbConAS400.IsPWEncrypt;

			// In Addin mode the controls show a placeholder and are disabled; the
			// optional-parameter text box is not touched in this branch.
			if (mDbConAS400.ConnectionHandler == SourceHandler.Addin)
			{
				txtDBServer.Text = "(Supplied by Addin)";
				cbxDBServerEncrypt.Visible = false;
				txtDBServer.Enabled = false;
				cbxDBNameEncrypt.Visible = false;

				txtDBUser.Text = "(Supplied by Addin)";
				txtDBUser.ReadOnly = true;
				txtDBUser.Enabled = false;
				cbxDBUserEncrypt.Visible = false;

				// The mask is cleared so the placeholder is readable instead of showing as
				// asterisks.
				txtPassword.PasswordChar = '\0';
				txtPassword.Text = "(Supplied by Addin)";
				txtPassword.ReadOnly = true;
				txtPassword.Enabled = false;
				cbxDBPasswordEncrypt.Visible = false;

			}
			else if (mDbConAS400.ConnectionHandler == SourceHandler.EditorReplaceable)
			{
				cbxDBServerEncrypt.Visible = true;
				txtDBServer.Enabled = true;
				// The placeholder appears only when encryption is on, an encrypted value exists
				// and the plain Server is empty. For example, Server "" with ServerEncrypt set
				// shows the placeholder, while Server "host1" shows "host1".
				if (mDbConAS400.IsServerEncrypt 
					&& mDbConAS400.ServerEncrypt != null 
					&& mDbConAS400.Server == "")
					txtDBServer.Text = "(Encrypted - Change fixed value if you wish)";
				else
					txtDBServer.Text = mDbConAS400.Server;
			
				cbxDBNameEncrypt.Visible = true;
				
				cbxDBUserEncrypt.Visible = true;
				txtDBUser.ReadOnly = false;
				txtDBUser.Enabled = true;
				if (mDbConAS400.IsUsernameEncrypt 
					&& mDbConAS400.UsernameEncrypt != null 
					&& mDbConAS400.Username == "")
					txtDBUser.Text = "(Encrypted - Change fixed value if you wish)";
				else
					txtDBUser.Text = mDbConAS400.Username;

				cbxDBPasswordEncrypt.Visible = true;
				// The password checkbox is shown but stays disabled, matching its designer
				// setting, so the user cannot toggle password encryption here.
				cbxDBPasswordEncrypt.Enabled = false;
				txtPassword.ReadOnly = false;
				txtPassword.Focus();
				txtPassword.SelectAll();
				txtPassword.Enabled = true;
				// Unlike the other fields, the password test uses PW == null rather than an empty
				// string.
				if (mDbConAS400.IsPWEncrypt 
					&& mDbConAS400.PWEncrypt != null 
					&& mDbConAS400.PW == null)
				{
					txtPassword.PasswordChar = '\0';
					txtPassword.Text = "(Encrypted - Change fixed value if you wish)";
				}
				else
				{
					txtPassword.PasswordChar = '*';
					txtPassword.Text = (mDbConAS400.PW == null) ? "" : mDbConAS400.PW;
				}

				cbxDBNameEncrypt.Visible = true;
				txtDBName.ReadOnly = false;
				txtDBName.Enabled = true;
				if (mDbConAS400.IsOptParamEncrypt 
					&& mDbConAS400.OptParamEncrypt != null 
					&& mDbConAS400.OptParam == "")
					txtDBName.Text = "(Encrypted - Change fixed value if you wish)";
				else
					txtDBName.Text = mDbConAS400.OptParam;
			}

			// From here on, control changes count as user edits and reach the connection.
			mInitializing = false;
		}

		/// <summary>
		/// Returns null on success or an error message, and copies settings from the edited
		/// connection onto dbCon. A value counts as present if it has an encrypted form or
		/// non-empty plain text. The optional parameter is never validated.
		/// </summary>
		public string EditorTestInitialize(DBConnection dbCon)
		{
			string strError = null;
			DBConAS400 dbConAddin = (DBConAS400) dbCon;

			//Validate fixed policy values
			if (mDbConAS400.ConnectionHandler == SourceHandler.EditorReplaceable)
			{
				bool hasServerEncrypt = (mDbConAS400.IsServerEncrypt && mDbConAS400.ServerEncrypt != null);
				bool hasDBNameEncrypt = (mDbConAS400.IsOptParamEncrypt && mDbConAS400.OptParamEncrypt != null);
				bool hasUsernameEncrypt = (mDbConAS400.IsUsernameEncrypt && mDbConAS400.UsernameEncrypt != null);
				bool hasPWEncrypt = (mDbConAS400.IsPWEncrypt && mDbConAS400.PWEncrypt != null);

				// For example, Server "" with no encrypted server fails, and so does a PW that is
				// either null or "" with no encrypted password.
				if ((!hasServerEncrypt && mDbConAS400.Server.Length == 0)
					|| (!hasUsernameEncrypt && mDbConAS400.Username.Length == 0)
					|| ((!hasPWEncrypt && mDbConAS400.PW == null) || (!hasPWEncrypt && mDbConAS400.PW != null && mDbConAS400.PW.Length == 0)))
				{
					strError = "At least one Fixed data source item is empty";
					return strError;
				}
			}

			// Every user override on the target is cleared first, so the copied connection starts
			// with fixed values only.
			dbConAddin.ConnectionHandler = mDbConAS400.ConnectionHandler;
			dbConAddin.IsServerUserOverride = false;
			dbConAddin.ServerUser = "";
			dbConAddin.IsDBNameUserOverride = false;
			dbConAddin.DBNameUser = "";
			dbConAddin.IsUsernameUserOverride = false;
			dbConAddin.UsernameUser = "";
			dbConAddin.IsPWUserOverride = false;
			dbConAddin.PWUser = "";
			dbConAddin.IsPWMustEnter = false;

			if (mDbConAS400.ConnectionHandler == SourceHandler.Addin)
			{
				dbConAddin.CompanyName = mDbConAS400.CompanyName;
				dbConAddin.ProductName = mDbConAS400.ProductName;
			}
			else
			{
				dbConAddin.IsServerEncrypt = mDbConAS400.IsServerEncrypt;
				dbConAddin.Server = mDbConAS400.Server;
				dbConAddin.IsOptParamEncrypt = mDbConAS400.IsOptParamEncrypt;
				dbConAddin.OptParam = mDbConAS400.OptParam;
				dbConAddin.IsUsernameEncrypt = mDbConAS400.IsUsernameEncrypt;
				dbConAddin.Username = mDbConAS400.Username;
				dbConAddin.IsPWEncrypt = mDbConAS400.IsPWEncrypt;
				dbConAddin.PW = mDbConAS400.PW;
				// The target's encrypted password is cleared only when the source has none;
				// otherwise it keeps whatever it already held.
				if (mDbConAS400.PWEncrypt == null)
					dbConAddin.PWEncrypt = null;
			}

			return strError;
		}

		/// <summary>
		/// Builds a multi-line diagnostic dump of each field's encrypt flag, whether its encrypted
		/// value is null, its plain value and its user override; a null PW prints as empty.
		/// </summary>
		public string EditorGetConnectionParams(DBConnection dbCon)
		{
			DBConAS400 databaseCon = (DBConAS400) dbCon;
			System.Text.StringBuilder strBuilder = new System.Text.StringBuilder(" Display Connection Params \n\n");

			strBuilder.Append(System.String.Format(" IsServerEncrypt - {0} \n", databaseCon.IsServerEncrypt));
			strBuilder.Append(System.String.Format(" ServerEncrypt(null) -   {0} \n", (databaseCon.ServerEncrypt == null)));
			strBuilder.Append(System.String.Format(" Server -      {0} \n", databaseCon.Server));
			strBuilder.Append(System.String.Format(" ServerUser -  {0} \n\n", databaseCon.ServerUser));

			strBuilder.Append(System.String.Format(" IsDBNameEncrypt - {0} \n", databaseCon.IsOptParamEncrypt));
			strBuilder.Append(System.String.Format(" DBNameEncrypt(null) -   {0} \n", (databaseCon.OptParamEncrypt == null)));
			strBuilder.Append(System.String.Format(" DBName -      {0} \n", databaseCon.OptParam));
			strBuilder.Append(System.String.Format(" DBNameUser -  {0} \n\n", databaseCon.DBNameUser));

			strBuilder.Append(System.String.Format(" IsUsernameEncrypt - {0} \n", databaseCon.IsUsernameEncrypt));
			strBuilder.Append(System.String.Format(" UsernameEncrypt(null) -   {0} \n", (databaseCon.UsernameEncrypt == null)));
			strBuilder.Append(System.String.Format(" Username -      {0} \n", databaseCon.Username));
			strBuilder.Append(System.String.Format(" UsernameUser -  {0} \n\n", databaseCon.UsernameUser));

			strBuilder.Append(System.String.Format(" IsPWEnc - {0} \n", databaseCon.IsPWEncrypt));
			strBuilder.Append(System.String.Format(" PWEnc(null) -   {0} \n", (databaseCon.PWEncrypt == null)));
			strBuilder.Append(System.String.Format(" PW -      {0} \n", (databaseCon.PW == null) ? "" : databaseCon.PW));
			strBuilder.Append(System.String.Format(" PWUser -  {0} \n\n", databaseCon.PWUser));

			return strBuilder.ToString();
		}

		public string[] EditorGetDSHdrPrompts()
		{
			// Slot order (server, user, password, name) matches the array from EditorGetDSHdrInfo.
			string[] arrPrompts = new string[4];
			arrPrompts[0] = "Database Server :";
			arrPrompts[1] = "Database User :";
			arrPrompts[2] = "Database Password :";
			arrPrompts[3] = "Database Name :";

			return arrPrompts;
		}

		public string[] EditorGetDSHdrInfo()
		{
			string[] arrInfo = new string[4];

			if (mDbConAS400.ConnectionHandler == SourceHandler.Addin)
			{
				arrInfo[0] = "Supplied by AddIn. ";
				arrInfo[1] = "Supplied by AddIn. ";
				arrInfo[2] = "Supplied by AddIn. ";
				arrInfo[3] = "Supplied by AddIn. ";
			}
			else
			{
				// The array slots start as null, and C# string concatenation treats null as empty,
				// so += yields just the appended text.
				if (mDbConAS400.IsServerEncrypt)
					arrInfo[0] += "(Encrypted)";
				else
					arrInfo[0] += mDbConAS400.Server;

				if (mDbConAS400.IsUsernameEncrypt)
					arrInfo[1] += "(Encrypted)";
				else
					arrInfo[1] += mDbConAS400.Username;

				if (mDbConAS400.IsPWEncrypt)
					arrInfo[2] += "(Encrypted)";
				else
				{
					// The password is shown as one asterisk per character, so "abc" becomes "***".
					// A null or empty PW runs no loop iterations and leaves this slot null.
					int intPWLength = (mDbConAS400.PW == null) ? 0 : mDbConAS400.PW.Length; 
					for (int intInc = 0; intInc < intPWLength; intInc++)
						arrInfo[2] += "*";
				}

				if (mDbConAS400.IsOptParamEncrypt)
					arrInfo[3] += "(Encrypted)";
				else
					arrInfo[3] += mDbConAS400.OptParam;
			}

			return arrInfo;
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer-created components are released only on explicit disposal, not from the
			// finalizer path.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.cbxDBPasswordEncrypt = new System.Windows.Forms.CheckBox();
			this.lblPasswordPrompt = new System.Windows.Forms.Label();
			this.cbxDBServerEncrypt = new System.Windows.Forms.CheckBox();
			this.lblDBServerPrompt = new System.Windows.Forms.Label();
			this.cbxDBNameEncrypt = new System.Windows.Forms.CheckBox();
			this.lblDBNamePrompt = new System.Windows.Forms.Label();
			this.txtDBUser = new System.Windows.Forms.TextBox();
			this.cbxDBUserEncrypt = new System.Windows.Forms.CheckBox();
			this.lblDBUserPrompt = new System.Windows.Forms.Label();
			this.txtDBServer = new System.Windows.Forms.TextBox();
			this.txtDBName = new System.Windows.Forms.TextBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(32, 179);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(408, 20);
			this.txtPassword.TabIndex = 140;
			this.txtPassword.TextChanged += new System.EventHandler(this.txtPassword_TextChanged);
			// 
			// cbxDBPasswordEncrypt
			// 
			this.cbxDBPasswordEncrypt.Enabled = false;
			this.cbxDBPasswordEncrypt.Location = new System.Drawing.Point(195, 152);
			this.cbxDBPasswordEncrypt.Name = "cbxDBPasswordEncrypt";
			this.cbxDBPasswordEncrypt.Size = new System.Drawing.Size(64, 24);
			this.cbxDBPasswordEncrypt.TabIndex = 110;
			this.cbxDBPasswordEncrypt.Text = "Encypt?";
			this.cbxDBPasswordEncrypt.CheckedChanged += new System.EventHandler(this.cbxDBPasswordEncrypt_CheckedChanged);
			// 
			// lblPasswordPrompt
			// 
			this.lblPasswordPrompt.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblPasswordPrompt.Location = new System.Drawing.Point(32, 152);
			this.lblPasswordPrompt.Name = "lblPasswordPrompt";
			this.lblPasswordPrompt.Size = new System.Drawing.Size(128, 24);
			this.lblPasswordPrompt.TabIndex = 100;
			this.lblPasswordPrompt.Text = "Password";
			this.lblPasswordPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbxDBServerEncrypt
			// 
			this.cbxDBServerEncrypt.Location = new System.Drawing.Point(195, 0);
			this.cbxDBServerEncrypt.Name = "cbxDBServerEncrypt";
			this.cbxDBServerEncrypt.Size = new System.Drawing.Size(72, 24);
			this.cbxDBServerEncrypt.TabIndex = 20;
			this.cbxDBServerEncrypt.Text = "Encypt?";
			this.cbxDBServerEncrypt.CheckedChanged += new System.EventHandler(this.cbxDBServerEncrypt_CheckedChanged);
			// 
			// lblDBServerPrompt
			// 
			this.lblDBServerPrompt.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDBServerPrompt.Location = new System.Drawing.Point(32, 0);
			this.lblDBServerPrompt.Name = "lblDBServerPrompt";
			this.lblDBServerPrompt.Size = new System.Drawing.Size(128, 24);
			this.lblDBServerPrompt.TabIndex = 10;
			this.lblDBServerPrompt.Text = "AS400 Server Name";
			this.lblDBServerPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolTip1.SetToolTip(this.lblDBServerPrompt, "Default Provider = IBMDA400\r\nIf you need to supply your own provider enter it follo" +
				"wing the Server Name as follows\r\nServer_Name_here;Provider=SNAOLEDB\r\nNote: No semi" +
				"colon at the end ");
			// 
			// cbxDBNameEncrypt
			// 
			this.cbxDBNameEncrypt.Location = new System.Drawing.Point(195, 216);
			this.cbxDBNameEncrypt.Name = "cbxDBNameEncrypt";
			this.cbxDBNameEncrypt.Size = new System.Drawing.Size(64, 24);
			this.cbxDBNameEncrypt.TabIndex = 160;
			this.cbxDBNameEncrypt.Text = "Encypt?";
			this.cbxDBNameEncrypt.CheckedChanged += new System.EventHandler(this.cbxDBNameEncrypt_CheckedChanged);
			// 
			// lblDBNamePrompt
			// 
			this.lblDBNamePrompt.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDBNamePrompt.Location = new System.Drawing.Point(32, 216);
			this.lblDBNamePrompt.Name = "lblDBNamePrompt";
			this.lblDBNamePrompt.Size = new System.Drawing.Size(128, 24);
			this.lblDBNamePrompt.TabIndex = 150;
			this.lblDBNamePrompt.Text = "Optional Parameters";
			this.lblDBNamePrompt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtDBUser
			// 
			this.txtDBUser.Location = new System.Drawing.Point(32, 111);
			this.txtDBUser.Name = "txtDBUser";
			this.txtDBUser.Size = new System.Drawing.Size(408, 20);
			this.txtDBUser.TabIndex = 90;
			this.txtDBUser.TextChanged += new System.EventHandler(this.txtDBUser_TextChanged);
			// 
			// cbxDBUserEncrypt
			// 
			this.cbxDBUserEncrypt.Location = new System.Drawing.Point(195, 73);
			this.cbxDBUserEncrypt.Name = "cbxDBUserEncrypt";
			this.cbxDBUserEncrypt.Size = new System.Drawing.Size(64, 24);
			this.cbxDBUserEncrypt.TabIndex = 70;
			this.cbxDBUserEncrypt.Text = "Encypt?";
			this.cbxDBUserEncrypt.CheckedChanged += new System.EventHandler(this.cbxDBUserEncrypt_CheckedChanged);
			// 
			// lblDBUserPrompt
			// 
			this.lblDBUserPrompt.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDBUserPrompt.Location = new System.Drawing.Point(32, 72);
			this.lblDBUserPrompt.Name = "lblDBUserPrompt";
			this.lblDBUserPrompt.Size = new System.Drawing.Size(128, 24);
			this.lblDBUserPrompt.TabIndex = 60;
			this.lblDBUserPrompt.Text = "User Name";
			this.lblDBUserPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtDBServer
			// 
			this.txtDBServer.Location = new System.Drawing.Point(32, 30);
			this.txtDBServer.Name = "txtDBServer";
			this.txtDBServer.Size = new System.Drawing.Size(408, 20);
			this.txtDBServer.TabIndex = 40;
			this.txtDBServer.TextChanged += new System.EventHandler(this.txtDBServer_TextChanged);
			// 
			// txtDBName
			// 
			this.txtDBName.Location = new System.Drawing.Point(32, 243);
			this.txtDBName.Name = "txtDBName";
			this.txtDBName.Size = new System.Drawing.Size(408, 20);
			this.txtDBName.TabIndex = 140;
			this.toolTip1.SetToolTip(this.txtDBName, "e.g. enlist=dynamic");
			this.txtDBName.TextChanged += new System.EventHandler(this.txtDBName_TextChanged);
			this.txtDBName.TextChanged += new System.EventHandler(this.lblDBName_TextChanged);
			// 
			// AS400DataSourceUC
			// 
			this.Controls.Add(this.txtDBServer);
			this.Controls.Add(this.txtDBUser);
			this.Controls.Add(this.cbxDBUserEncrypt);
			this.Controls.Add(this.lblDBUserPrompt);
			this.Controls.Add(this.txtDBName);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.cbxDBPasswordEncrypt);
			this.Controls.Add(this.lblPasswordPrompt);
			this.Controls.Add(this.cbxDBServerEncrypt);
			this.Controls.Add(this.lblDBServerPrompt);
			this.Controls.Add(this.cbxDBNameEncrypt);
			this.Controls.Add(this.lblDBNamePrompt);
			this.Name = "AS400DataSourceUC";
			this.Size = new System.Drawing.Size(488, 272);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region CheckedChanged Event Handlers
		/// <summary>
		/// Only the flag changes; the optional-parameter text box is not redrawn, unlike the other
		/// three fields.
		/// </summary>
		private void cbxDBNameEncrypt_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!mInitializing)
			{
				this.mDbConAS400.IsOptParamEncrypt = this.cbxDBNameEncrypt.Checked;
			}
		}
 
		private void cbxDBServerEncrypt_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!mInitializing)
			{
				this.mDbConAS400.IsServerEncrypt = this.cbxDBServerEncrypt.Checked;
				// Raised so that redrawing txtDBServer does not fire txtDBServer_TextChanged,
				// which would store the placeholder as Server and clear ServerEncrypt.
				mInitializing = true;
				if (mDbConAS400.IsServerEncrypt 
					&& mDbConAS400.ServerEncrypt != null 
					&& mDbConAS400.Server == "")
					txtDBServer.Text = "(Encrypted - Change fixed value if you wish)";
				else
					txtDBServer.Text = mDbConAS400.Server;

				mInitializing = false;
			}
		}

		private void cbxDBUserEncrypt_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!mInitializing)
			{
				this.mDbConAS400.IsUsernameEncrypt = this.cbxDBUserEncrypt.Checked;
				mInitializing = true;
				if (mDbConAS400.IsUsernameEncrypt 
					&& mDbConAS400.UsernameEncrypt != null 
					&& mDbConAS400.Username == "")
					txtDBUser.Text = "(Encrypted - Change fixed value if you wish)";
				else
					txtDBUser.Text = mDbConAS400.Username;

				mInitializing = false;

			}
		}

		private void cbxDBPasswordEncrypt_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!mInitializing)
			{
				this.mDbConAS400.IsPWEncrypt = this.cbxDBPasswordEncrypt.Checked;
				mInitializing = true;
				// Same placeholder rule as the server and user fields, but keyed on PW being null.
				if (mDbConAS400.IsPWEncrypt
					&& mDbConAS400.PWEncrypt != null 
					&& mDbConAS400.PW == null)
					txtPassword.Text = "(Encrypted - Change fixed value if you wish)";
				else
				{
					txtPassword.PasswordChar = '*';
					txtPassword.Text = (mDbConAS400.PW == null) ? "" : mDbConAS400.PW;
				}

				mInitializing = false;
			}
		}
		#endregion
		/// <summary>
		/// Wired to txtDBName's TextChanged alongside txtDBName_TextChanged. It drops the user
		/// override and the encrypted value, so a typed value replaces the encrypted one.
		/// </summary>
		private void lblDBName_TextChanged(object sender, System.EventArgs e)
		{
			if (!mInitializing && mEditor 
				&& mDbConAS400.ConnectionHandler == SourceHandler.EditorReplaceable)
			{
				mDbConAS400.DBNameUser = "";
				mDbConAS400.OptParamEncrypt = null;
			}
		}

		/// <summary>
		/// Typing replaces the plain Server and clears both the user override and the encrypted
		/// value. After that the encrypted-placeholder condition no longer holds for this field.
		/// </summary>
		private void txtDBServer_TextChanged(object sender, System.EventArgs e)
		{
			if (!mInitializing && mEditor
				&& mDbConAS400.ConnectionHandler == SourceHandler.EditorReplaceable)
			{
				mDbConAS400.Server = txtDBServer.Text;
				mDbConAS400.ServerUser = "";
				mDbConAS400.ServerEncrypt = null;
			}
		}

		private void txtDBUser_TextChanged(object sender, System.EventArgs e)
		{
			if (!mInitializing && mEditor
				&& mDbConAS400.ConnectionHandler == SourceHandler.EditorReplaceable)
			{
				mDbConAS400.Username = txtDBUser.Text;
				mDbConAS400.UsernameUser = "";
				mDbConAS400.UsernameEncrypt = null;
			}
		}

		/// <summary>
		/// Any user typing restores the mask, which may have been cleared to show a placeholder.
		/// The encrypted password and PWUser are left unchanged here.
		/// </summary>
		private void txtPassword_TextChanged(object sender, System.EventArgs e)
		{
			if (!mInitializing)
			{
				this.txtPassword.PasswordChar = '*';

				if (mEditor 
					&& mDbConAS400.ConnectionHandler == SourceHandler.EditorReplaceable)
				{
					mDbConAS400.PW = this.txtPassword.Text;
				}
			}
		}

		/// <summary>
		/// Stores only OptParam; the override and encrypted value are cleared by
		/// lblDBName_TextChanged on the same event.
		/// </summary>
		private void txtDBName_TextChanged(object sender, System.EventArgs e)
		{
			if (!mInitializing && mEditor
				&& mDbConAS400.ConnectionHandler == SourceHandler.EditorReplaceable)
			{
				this.mDbConAS400.OptParam = this.txtDBName.Text;
			}
		}
	}
}
