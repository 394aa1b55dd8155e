using System;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;

using Topos.DatabaseTypes;
using Topos.ToposExceptions;
using Topos.TPDBConnection;

namespace SelsaZa.Data
{
	/// <summary>
	/// DBConAS400 - class represents an AS400 database source - it holds the connection
	/// parameters (server, optional parameter, username and password), optionally in encrypted form,
	/// used to build the OLE DB connection string
	/// </summary>
	[Serializable()]
	public class DBConAS400 : DBConnection, ISerializable
	{
		
		public DBConAS400() : base()
		{
			ProvType = ProviderType.ProvAS400;
		}

		/// <summary>
		/// Construct that allows deserialization by .net framework
		/// </summary>
		/// <param name="info"></param>
		/// <param name="ctxt"></param>
		protected DBConAS400(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
			// The version number decides which fields exist: version 2 added the override flags
			// and version 3 added IsPWMustEnter.
			int dbcVersion = (int)info.GetValue("DBConAS400Version", typeof(int));

			//NOTE: There is an order dependency (may considert storing in hash table) in SerializeData function of strings - also strings are never
			//directly referenced after call here but encrypted values should directly access internal data, not through properties
			mServer = (string)info.GetValue("Server", typeof(string));
			mServerEncrypt = (byte[])info.GetValue("ServerEncrypt", typeof(byte[]));
			mIsServerEncrypt = (bool)info.GetValue("IsServerEncrypt", typeof(bool));
			if (dbcVersion >= 2)
				mIsServerUserOverride = (bool)info.GetValue("IsServerUserOverride", typeof(bool));

			mOptParam = (string)info.GetValue("DBName", typeof(string));
			mOptParamEncrypt = (byte[])info.GetValue("DBNameEncrypt", typeof(byte[]));
			mIsOptParamEncrypt = (bool)info.GetValue("IsDBNameEncrypt", typeof(bool));
			if (dbcVersion >= 2)
				mIsDBNameUserOverride = (bool)info.GetValue("IsDBNameUserOverride", typeof(bool));

			mUsername = (string)info.GetValue("Username", typeof(string));
			mUsernameEncrypt = (byte[])info.GetValue("UsernameEncrypt", typeof(byte[]));
			mIsUsernameEncrypt = (bool)info.GetValue("IsUsernameEncrypt", typeof(bool));
			if (dbcVersion >= 2)
				mIsUsernameUserOverride = (bool)info.GetValue("IsUsernameUserOverride", typeof(bool));

			mPW = (string)info.GetValue("PW", typeof(string));
			mPWEncrypt = (byte[])info.GetValue("PWEncrypt", typeof(byte[]));
			mIsPWEncrypt = (bool)info.GetValue("IsPWEncrypt", typeof(bool));
			if (dbcVersion >= 2)
				mIsPWUserOverride = (bool)info.GetValue("IsPWUserOverride", typeof(bool));
			if (dbcVersion >= 3)
				mIsPWMustEnter = (bool)info.GetValue("IsPWMustEnter", typeof(bool));

			//Never store non-encrypted confidential info
			if (mIsServerEncrypt)
				mServer = "";
			if (mIsOptParamEncrypt)
				mOptParam = "";
			if (mIsUsernameEncrypt)
				mUsername = "";
			// The password is always treated as encrypted after loading, so any plain password in
			// the stream is discarded.
			mIsPWEncrypt = true;
			if (mIsPWEncrypt)
				mPW = null;
		}

		/// <summary>
		/// Used by .NET to save the connection - may use to serialized binary to disk - and 
		/// Part I of copy - streamlines public variables need to order in constructor to restore connection state 
		/// </summary>
		/// <param name="info"></param>
		/// <param name="ctxt"></param>
		public override void GetObjectData(SerializationInfo info, StreamingContext ctxt) 
		{
			base.GetObjectData(info, ctxt);

			//Order Dependent - Store one line for each member variable
			info.AddValue("DBConAS400Version", mVersion);
			//NOTE: There is an order dependency - need to reorganize to make simple
			info.AddValue("Server", mServer);
			info.AddValue("ServerEncrypt", mServerEncrypt);
			info.AddValue("IsServerEncrypt", mIsServerEncrypt);
			info.AddValue("IsServerUserOverride", mIsServerUserOverride);
			info.AddValue("DBName", mOptParam);
			info.AddValue("DBNameEncrypt", mOptParamEncrypt);
			info.AddValue("IsDBNameEncrypt", mIsOptParamEncrypt);
			info.AddValue("IsDBNameUserOverride", mIsDBNameUserOverride);
			info.AddValue("Username", mUsername);
			info.AddValue("UsernameEncrypt", mUsernameEncrypt);
			info.AddValue("IsUsernameEncrypt", mIsUsernameEncrypt);
			info.AddValue("IsUsernameUserOverride", mIsUsernameUserOverride);
			// The plain password is never written; the constructor discards it on load.
			info.AddValue("PW", null, typeof(string));
			info.AddValue("PWEncrypt", mPWEncrypt);
			info.AddValue("IsPWEncrypt", mIsPWEncrypt);
			info.AddValue("IsPWUserOverride", mIsPWUserOverride);
			info.AddValue("IsPWMustEnter", mIsPWMustEnter);
		}

		/// <summary>
		/// Returns true if the optional parameter or the username are encrypted
		/// </summary>
		public override bool IsCriticalEncryption
		{
			get
			{
				//if critical info needs encryption return true
				if (mIsOptParamEncrypt || mIsUsernameEncrypt)
					return true;
				return false;
			}
		}

		#region Serializable Members

		public string Server
		{
			get{return mServer;}
			set{mServer=value;}
		}

		public byte[] ServerEncrypt
		{
			get{return mServerEncrypt;}
			set{mServerEncrypt=value;}
		}

		/// <summary>
		/// If true than server is encrypted and ServerEncrypt must be decrypted  
		/// </summary>
		public bool IsServerEncrypt
		{
			get{return mIsServerEncrypt;}
			set{mIsServerEncrypt=value;}
		}

		public bool IsServerUserOverride
		{
			get{return mIsServerUserOverride;}
			set{mIsServerUserOverride=value;}
		}

		/// <summary>
		/// User's overriding entry must be encrypted before making this assignment
		/// </summary>
		public string ServerUser
		{
			get {return mServerUser;}
			set {mServerUser = value;}
		}

		public string OptParam
		{
			get{return mOptParam;}
			set {mOptParam=value;}
		}

		public byte[] OptParamEncrypt
		{
			get{return mOptParamEncrypt;}
			set{mOptParamEncrypt=value;}
		}

		public bool IsOptParamEncrypt
		{
			get{return mIsOptParamEncrypt;}
			set {mIsOptParamEncrypt=value;}
		}

		public bool IsDBNameUserOverride
		{
			get{return mIsDBNameUserOverride;}
			set {mIsDBNameUserOverride=value;}
		}

		/// <summary>
		/// User's overriding entry must be encrypted before making this assignment
		/// </summary>
		public string DBNameUser
		{
			get {return mDBNameUser;}
			set {mDBNameUser = value;}
		}

		public string Username
		{
			get{return mUsername;}
			set{mUsername=value;}
		}

		public byte[] UsernameEncrypt
		{
			get{return mUsernameEncrypt;}
			set{mUsernameEncrypt=value;}
		}

		public bool IsUsernameEncrypt
		{
			get{return mIsUsernameEncrypt;}
			set{mIsUsernameEncrypt=value;}
		}

		public bool IsUsernameUserOverride
		{
			get{return mIsUsernameUserOverride;}
			set {mIsUsernameUserOverride=value;}
		}

		/// <summary>
		/// User's overriding entry must be encrypted before making this assignment
		/// </summary>
		public string UsernameUser
		{
			get {return mUsernameUser;}
			set {mUsernameUser = value;}
		}

		public string PW
		{
			get{return mPW;}
			set{mPW=value;}
		}

		public byte[] PWEncrypt
		{
			get{return mPWEncrypt;}
			set{mPWEncrypt=value;}
		}

		public bool IsPWEncrypt
		{
			get{return mIsPWEncrypt;}
			set{mIsPWEncrypt=value;}
		}

		public bool IsPWUserOverride
		{
			get{return mIsPWUserOverride;}
			set {mIsPWUserOverride=value;}
		}

		//If true user will be promted to enter password
		public bool IsPWMustEnter
		{
			get{return mIsPWMustEnter;}
			set{mIsPWMustEnter=value;}
		}

		public string PWUser
		{
			get {return mPWUser;}
			set {mPWUser = value;}
		}

		public override bool HasUserOverride()
		{
			// The password flags are read through the properties, which return the same fields.
			if (mIsServerUserOverride || mIsDBNameUserOverride || mIsUsernameUserOverride || IsPWUserOverride || IsPWMustEnter)
				return true;
			return false;
		}

		public override void CopyTo(DBConnection dbcDest)
		{
			//Add any new variables to mDBConnection.CopyTo method
			if (dbcDest.GetType() == typeof(DBConAS400))
			{
				DBConAS400 dbcDestAS400 = (DBConAS400)dbcDest;
				dbcDestAS400.mServer = this.mServer;
				// The destination array is cleared first, so it never shares the source array or
				// keeps stale bytes.
				dbcDestAS400.ServerEncrypt = null;
				dbcDestAS400.mIsServerUserOverride = this.mIsServerUserOverride;
				dbcDestAS400.mIsServerEncrypt = this.mIsServerEncrypt;
				// Encrypted bytes are copied into a new array only when the flag is set and the
				// array exists.
				if (this.mIsServerEncrypt && this.ServerEncrypt != null)
				{
					dbcDestAS400.ServerEncrypt = new byte[this.mServerEncrypt.Length];
					this.mServerEncrypt.CopyTo(dbcDestAS400.ServerEncrypt, 0);
				}
				dbcDestAS400.mOptParam = this.mOptParam;
				dbcDestAS400.mOptParamEncrypt = null;
				dbcDestAS400.mIsDBNameUserOverride = this.mIsDBNameUserOverride;
				dbcDestAS400.mIsOptParamEncrypt = this.mIsOptParamEncrypt;
				if (this.mIsOptParamEncrypt && this.mOptParamEncrypt != null)
				{
					dbcDestAS400.OptParamEncrypt = new byte[this.mOptParamEncrypt.Length];
					this.mOptParamEncrypt.CopyTo(dbcDestAS400.OptParamEncrypt, 0);
				}
				dbcDestAS400.mUsername = this.mUsername;
				dbcDestAS400.mUsernameEncrypt = null;
				dbcDestAS400.mIsUsernameUserOverride = this.mIsUsernameUserOverride;
				dbcDestAS400.mIsUsernameEncrypt = this.mIsUsernameEncrypt;
				if (this.mIsUsernameEncrypt && this.mUsernameEncrypt != null)
				{
					dbcDestAS400.UsernameEncrypt = new byte[this.mUsernameEncrypt.Length];
					this.mUsernameEncrypt.CopyTo(dbcDestAS400.UsernameEncrypt, 0);
				}
				dbcDestAS400.mPW = this.mPW;
				dbcDestAS400.mPWEncrypt = null;
				dbcDestAS400.mIsPWUserOverride = this.mIsPWUserOverride;
				dbcDestAS400.IsPWMustEnter = this.IsPWMustEnter;
				dbcDestAS400.mIsPWEncrypt = this.mIsPWEncrypt;
				if (this.mIsPWEncrypt && this.mPWEncrypt != null)
				{
					dbcDestAS400.PWEncrypt = new byte[this.mPWEncrypt.Length];
					this.mPWEncrypt.CopyTo(dbcDestAS400.PWEncrypt, 0);
				}
			}
			//Always call base to copy remaining values ready to get to connection string
			base.CopyTo (dbcDest);
		}

		public void Serialize(Stream stream)
		{
			try
			{
				BinaryFormatter bf = new BinaryFormatter();
				// BinaryFormatter calls GetObjectData, so the saved fields and keys are the ones
				// listed there.
				bf.Serialize(stream, this);
			}
			catch (SerializationException exc)
			{
				// Both serialization failures are rewrapped with the same message, keeping the
				// cause as the inner exception.
				throw new BSTierException("Failed Saving AS400 Connection Data", exc);
			}
			catch (TargetInvocationException exc)
			{
				throw new BSTierException("Failed Saving AS400 Connection Data", exc);
			}
		}
		#endregion

		#region Private Members
		private int mVersion = 3;
		private string mServer = "";
		private byte[] mServerEncrypt;
		private bool mIsServerEncrypt = false;
		private bool mIsServerUserOverride = false;
		private string mServerUser = "";
		private string mOptParam = "";
		private byte[] mOptParamEncrypt;
		private bool mIsOptParamEncrypt = false;
		private bool mIsDBNameUserOverride = false;
		private string mDBNameUser = "";
		private string mUsername = "";
		private byte[] mUsernameEncrypt;
		private bool mIsUsernameEncrypt = false;
		private bool mIsUsernameUserOverride = false;
		private string mUsernameUser = "";
		private string mPW = "";
		private byte[] mPWEncrypt;
		/// <summary>
		/// The password starts out as encrypted, matching the rule the deserializing constructor
		/// enforces.
		/// </summary>
		private bool mIsPWEncrypt = true;
		private bool mIsPWUserOverride = false;
		private bool mIsPWMustEnter = false;
		private string mPWUser = "";
		#endregion
	}
}
