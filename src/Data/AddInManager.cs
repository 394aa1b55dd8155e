/*
 * Maps a requested data type name to a business-tier object. GetDataTypeList reports the one
 * supported name, and GetBSTier compares the request against that same literal, returning a new
 * BSTExportAS400 on a match and throwing AddInException otherwise.
 */
using System;
using System.Collections;

using Welbeto.SherpaExceptions;
using Welbeto.SherpaTypes;
using Sherpa.SherpaBSTier;

namespace SelsaZa.Data
{
    public class AddInManager : IAddInMgr
    {
        #region ISherpaBSAddIn Members

        public BSTier GetBSTier(BSTierInfo bsTierInfo)
        {
            BSTier retBSTier = null;

            // CompareTo returns 0 only for an equal string, so the name must match the literal
            // listed by GetDataTypeList.
            if (bsTierInfo.DataTypeName.CompareTo("TableExportAS400AuxClient") == 0)
            {
                retBSTier = new BSTExportAS400();

            }
            else
            {
                // The message names both the requested type and the add-in, to show which lookup
                // failed.
                string err = string.Format("Data Type '{0}' could not be found in Add In '{1}' ", bsTierInfo.DataTypeName, bsTierInfo.AddInName);
                throw new AddInException(err);
            }

            return retBSTier;
        }

        public ArrayList GetDataTypeList()
        {
            var retList = new ArrayList();

            // Keep this literal identical to the one tested in GetBSTier.
            retList.Add("TableExportAS400AuxClient");

            return retList;
        }
        #endregion
        public byte[] GetWhat()
        {
            return new byte[64];
        }
    }
}
