/*
 * Builds and holds an OLE DB connection to an AS400 from a stored connection definition, and
 * prepares that definition for storage by encrypting its fields. NewConnection resolves the
 * server, optional parameter, username and password through a fixed precedence: a non-empty user
 * override first, then a decrypted stored value, then the plain value. It then composes the
 * connection string. EncryptConParams works in the other direction: it moves each flagged plain
 * value into its encrypted slot and blanks the plain one. Encrypt, Decrypt and
 * IsCriticalEncryption come from the Provider base.
 */
using System.Data.OleDb;
using System.Data.SqlClient;
using Topos.DatabaseTypes;
using Topos.TPDataTier;
using Topos.ToposExceptions;

namespace SelsaZa.Data
{
    public class ProviderAS400 : Provider
    {
        private OleDbConnection mConnection;

        public ProviderAS400()
            : base()
        {
            base.ThisProviderType = ProviderType.AS400;
        }

        protected OleDbConnection Connection
        {
            get { return mConnection; }
        }

        /// <summary>
        /// The raw string is used as given, and none of the override or decryption rules below are
        /// applied.
        /// </summary>
        public override void NewConnection(string connection)
        {
            mConnection = new OleDbConnection(connection);
        }

        public override void NewConnection(Topos.TPDBConnection.DBConnection dbConnection)
        {
            string Server, OptionalParam, Username, Password;

            OptionalParam = "";
            // The cast throws InvalidCastException if the definition is not a DBConAS400.
            var connectionAs400 = (DBConAS400)dbConnection;
            // An override counts only when it is flagged and non-empty, so an empty override falls
            // through to the encrypted or plain value.
            if (connectionAs400.IsServerUserOverride == true && connectionAs400.ServerUser != "")
            {
                Server = connectionAs400.ServerUser;
            }
            else if (connectionAs400.IsServerEncrypt == true)
            {
                Server = Decrypt(connectionAs400.ServerEncrypt);
            }
            else
            {
                Server = connectionAs400.Server;
            }

            // The database-name override and the optional parameter fill the same slot, which
            // later becomes the Default Collection.
            if (connectionAs400.IsDBNameUserOverride == true && connectionAs400.DBNameUser != "")
            {
                OptionalParam = connectionAs400.DBNameUser;
            }
            else if (connectionAs400.IsOptParamEncrypt == true)
            {
                OptionalParam = Decrypt(connectionAs400.OptParamEncrypt);
            }
            else
            {
                OptionalParam = connectionAs400.OptParam;
            }

            if (connectionAs400.IsUsernameUserOverride == true && connectionAs400.UsernameUser != "")
            {
                Username = connectionAs400.UsernameUser;
            }
            else if (connectionAs400.IsUsernameEncrypt == true)
            {
                Username = Decrypt(connectionAs400.UsernameEncrypt);
            }
            else
            {
                Username = connectionAs400.Username;
            }

            // A user-entered password is also taken when entry is mandatory (IsPWMustEnter), not
            // only when it is flagged as an override.
            if ((connectionAs400.IsPWUserOverride == true || connectionAs400.IsPWMustEnter == true) && connectionAs400.PWUser != "")
            {
                Password = connectionAs400.PWUser;
            }
            else if (connectionAs400.IsPWEncrypt == true)
            {
                Password = Decrypt(connectionAs400.PWEncrypt);
            }
            else
            {
                // A null plain password becomes an empty string, so the builder always receives a
                // value.
                Password = (null != connectionAs400.PW ? connectionAs400.PW : "");
            }

            string connectionString;

            var providerQualifier = "Provider=IBMDA400;";
            // Contains is case-sensitive, so only server text holding "Provider" exactly
            // suppresses the default IBMDA400 qualifier.
            if (Server.Contains("Provider"))
                providerQualifier = "";

            // The user and password are written as quoted values where needed, so a separator
            // typed in either stays part of the value.
            var credentials = new System.Data.Common.DbConnectionStringBuilder();
            credentials["User Id"] = Username;
            credentials["Password"] = Password;

            // Without an optional parameter the string is the qualifier, then Data Source=server,
            // then the credential pairs. Otherwise "Default Collection = " followed by the
            // parameter is appended.
            if (string.IsNullOrEmpty(OptionalParam))
            {
                connectionString = string.Format("{0}Data Source={1};{2}", providerQualifier, Server, credentials.ConnectionString);
            }
            else
            {
                connectionString = string.Format("{0}Data Source={1};{2};Default Collection = {3}", providerQualifier, Server, credentials.ConnectionString, OptionalParam);
            }

            try
            {
                // The OleDbConnection constructor parses the string. A malformed string raises
                // ArgumentException, and the hint points at the optional parameter because it is
                // the free-form part.
                mConnection = new OleDbConnection(connectionString);
            }
            catch (System.ArgumentException aexc)
            {
                throw new BSTierException(aexc.Message, "Please check the Optional Parameters entered for possible formatting errors");
            }
            catch (System.SystemException exc)
            {
                throw new BSTierException(exc.Message);
            }

            // This is reached only when construction succeeded. On either failure, both this flag
            // and mConnection keep their previous values.
            IsCriticalEncryption = connectionAs400.IsCriticalEncryption;

        }

        public override void EncryptConParams(Topos.TPDBConnection.DBConnection dbConnection)
        {
            // The cast throws InvalidCastException for any other connection type.
            DBConAS400 con = (DBConAS400)dbConnection;

            if (con.IsServerEncrypt)
            {
                // If the plain value is already empty, for example after an earlier call, the
                // existing encrypted value is kept rather than replaced by an encryption of "".
                if (con.Server != "")
                {
                    con.ServerEncrypt = Encrypt(con.Server);
                    con.Server = "";
                }
            }
            else
            {
                // Clearing the flag drops the encrypted copy but leaves the plain field untouched.
                con.ServerEncrypt = null;
            }

            if (con.IsOptParamEncrypt)
            {
                if (con.OptParam != "")
                {
                    con.OptParamEncrypt = Encrypt(con.OptParam);
                    con.OptParam = "";
                }
            }
            else
            {
                con.OptParamEncrypt = null;
            }

            if (con.IsUsernameEncrypt)
            {
                if (con.Username != "")
                {
                    con.UsernameEncrypt = Encrypt(con.Username);
                    con.Username = "";
                }
            }
            else
            {
                con.UsernameEncrypt = null;
            }

            if (con.IsPWEncrypt)
            {
                // The password is tested against null rather than "", matching the null it is set
                // to below, so an empty password string is still encrypted.
                if (con.PW != null)
                {
                    con.PWEncrypt = Encrypt(con.PW);
                    con.PW = null;
                }
            }
            else
            {
                con.PWEncrypt = null;
            }
        }
    }
}
