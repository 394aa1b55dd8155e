// Stand-in for the host application's framework (Topos.* namespaces): a plain replacement holding
// only the members that the add-in and the host's part in example/ call. The host can't be had here.
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using Topos.DatabaseTypes;
using Topos.TPDBConnection;

namespace Topos.BSTierTypes
{
	/// <summary>
	/// One auxiliary feature an add-in offers in the host's views.
	/// </summary>
	public class AuxType
	{
		public AuxType(string category, string name, string description, string assemblyName, object owner)
		{
			Category = category;
			Name = name;
			Description = description;
			AssemblyName = assemblyName;
			Owner = owner;
		}

		public string Category { get; }
		public string Name { get; }
		public string Description { get; }
		public string AssemblyName { get; }
		public object Owner { get; }
	}

	public class AddInProviderInfo
	{
		public string AddInSuppliedPageTitle { get; set; }
	}
}

namespace Topos.DatabaseTypes
{
	public enum ProviderType { AS400, ProvAS400, IBMDA400 }
}

namespace Topos.TPDataTier
{
	/// <summary>
	/// Base of a database provider: builds connections and encrypts their saved parameters.
	/// </summary>
	public abstract class Provider
	{
		private static readonly byte[] mKey = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("Host stand-in connection key"));

		public ProviderType ThisProviderType { get; set; }
		public bool IsCriticalEncryption { get; set; }

		public abstract void NewConnection(string connection);
		public abstract void NewConnection(DBConnection dbConnection);
		public abstract void EncryptConParams(DBConnection dbConnection);

		/// <summary>
		/// AES with a fresh IV, which leads the returned bytes.
		/// </summary>
		public byte[] Encrypt(string value)
		{
			using (Aes aes = Aes.Create())
			using (ICryptoTransform encryptor = aes.CreateEncryptor(mKey, aes.IV))
			{
				byte[] plain = Encoding.UTF8.GetBytes(value);
				byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
				byte[] result = new byte[aes.IV.Length + cipher.Length];
				aes.IV.CopyTo(result, 0);
				cipher.CopyTo(result, aes.IV.Length);
				return result;
			}
		}

		/// <summary>
		/// No stored ciphertext decrypts to an empty value.
		/// </summary>
		public string Decrypt(byte[] data)
		{
			if (data == null)
				return "";
			using (Aes aes = Aes.Create())
			{
				byte[] iv = new byte[aes.BlockSize / 8];
				Array.Copy(data, iv, iv.Length);
				using (ICryptoTransform decryptor = aes.CreateDecryptor(mKey, iv))
					return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length));
			}
		}
	}

	public abstract class DataTier
	{
		public string TableName { get; set; }
		public string PrimaryKey { get; set; }
	}

	public interface IGenPurpose
	{
		bool RestrictConnectionErrorMsg { get; set; }
		void TestConnection();
	}

	public class DataTierException : Exception
	{
		public DataTierException(string message) : base(message) { }
		public DataTierException(string message, Exception inner) : base(message, inner) { }
	}

	public class DataTierConcurrencyException : DataTierException
	{
		public DataTierConcurrencyException(string message) : base(message) { }
	}
}

namespace Topos.TPDBConnection
{
	public enum SourceHandler { Addin, EditorReplaceable }

	/// <summary>
	/// A saved data source: what the host stores for every provider's connection.
	/// </summary>
	[Serializable]
	public class DBConnection : ISerializable
	{
		private ProviderType mProvType;
		private SourceHandler mConnectionHandler;
		private string mCompanyName = "";
		private string mProductName = "";

		public DBConnection()
		{
		}

		protected DBConnection(SerializationInfo info, StreamingContext ctxt)
		{
			mProvType = (ProviderType)info.GetValue("ProvType", typeof(ProviderType));
			mConnectionHandler = (SourceHandler)info.GetValue("ConnectionHandler", typeof(SourceHandler));
			mCompanyName = info.GetString("CompanyName");
			mProductName = info.GetString("ProductName");
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt)
		{
			info.AddValue("ProvType", mProvType);
			info.AddValue("ConnectionHandler", mConnectionHandler);
			info.AddValue("CompanyName", mCompanyName);
			info.AddValue("ProductName", mProductName);
		}

		public ProviderType ProvType
		{
			get { return mProvType; }
			set { mProvType = value; }
		}

		public SourceHandler ConnectionHandler
		{
			get { return mConnectionHandler; }
			set { mConnectionHandler = value; }
		}

		public string CompanyName
		{
			get { return mCompanyName; }
			set { mCompanyName = value; }
		}

		public string ProductName
		{
			get { return mProductName; }
			set { mProductName = value; }
		}

		public virtual bool IsCriticalEncryption
		{
			get { return false; }
		}

		public virtual bool HasUserOverride()
		{
			return false;
		}

		public virtual void CopyTo(DBConnection dbcDest)
		{
			dbcDest.mProvType = mProvType;
			dbcDest.mConnectionHandler = mConnectionHandler;
			dbcDest.mCompanyName = mCompanyName;
			dbcDest.mProductName = mProductName;
		}
	}
}

namespace Topos.ToposExceptions
{
	public class BSTierException : Exception
	{
		public BSTierException(string message) : base(message) { }
		public BSTierException(string message, Exception inner) : base(message, inner) { }

		public BSTierException(string message, string hint) : base(message)
		{
			Hint = hint;
		}

		/// <summary>
		/// What the user may do about the failure.
		/// </summary>
		public string Hint { get; }
	}
}
