/*
 * Exports a DataTable into an AS400 table through the IExportData passed to the constructor. Only
 * the three-argument Export does any work, and AutoExport forwards to it. The path-taking, preview
 * and filename members return false or null. Export turns the column map into a SQL-style column
 * list for a single target table and passes the DataTable to SaveData inside a temporary DataSet.
 * It records the table name in mTableName, which GetExportStatus later reports.
 */
using Sherpa.BSTierInterface;
using Sherpa.ViewInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Welbeto.WelbetoExceptions;

namespace SelsaZa.Data
{
    public class TableExportAS400 : ITableExport
    {
        /// <summary>
        /// Supplied by the caller; its SaveData performs the actual write.
        /// </summary>
        IExportData mIExportData;
        private ExportLabSpeedProps mProp;
        private ITableExportOptionUI mITableExportOptionUI;

        /// <summary>
        /// Empty until Export meets its first usable map entry. It then fixes the table every later
        /// entry must name, and it is the table GetExportStatus reports.
        /// </summary>
        private string mTableName;

        public TableExportAS400(IExportData iExportData)
        {
            mIExportData = iExportData;
            // This default option UI can be replaced through ITableExportOptionUIRef.
            mITableExportOptionUI = new TableExportAS400OptionUI();
        }

        #region ITableExport Members

        public string ExportName
        {
            get
            {
                return "Export Table To AS400";
            }
            // The value is ignored, so the export name stays fixed.
            set
            {

            }
        }

        public ExportType GetExportType
        {
            get
            {
                return ExportType.Table;
            }
        }

        public ITableExportOptionUI ITableExportOptionUIRef
        {
            get
            {
                return mITableExportOptionUI;

            }
            set
            {
                mITableExportOptionUI = value;
            }
        }

        public IExternalProperties IExternalPropertiesRef
        {
            get
            {
                return null;
            }
            set
            {
            }

        }

        /// <summary>
        /// False here matches both GetExportFilename overloads returning null.
        /// </summary>
        public bool GetExportFilenameSupported
        {
            get
            {
                return false;
            }

        }

        public string GetExportFilename(string exportDir, string exportFile)
        {
            return null;
        }

        public string GetExportFilename(bool isMonitorMode, string exportDir, string exportFile)
        {
                return null;            
        }

        public void ExportLabSpeedProps(ExportLabSpeedProps props)
        {
            mProp = props;
        }

        public bool IsPreviewSupported()
        {
            return false;
        }
        /// <summary>
        /// The overloads that take a path write nothing and report failure.
        /// </summary>
        public bool Export(DataTable dt, ArrayList inactiveCol, Hashtable mapHash, string fullpath)
        {
            return false;
        }

        public bool AutoExport(DataTable dt, ArrayList inactiveCol, Hashtable mapHash, string fullpath)
        {
            return false;
        }
        public bool Export(DataTable dt, ArrayList inactiveCol, Hashtable mapHash)
        {
            bool retVal = false;
           // The reset stops the previous call's table name from affecting this call's same-table
           // check.
           mTableName = "";

            string tempMap;
            string tempTableColumn;
            string[] mapBreakup;
            string bsTierTableName;
            string bsTierColumnName;

            // A temporary DataSet is used because SaveData takes a DataSet rather than a
            // DataTable.
            var bsTable = new System.Data.DataSet();
            var colName = new ArrayList();
            var colHasSpaces = new ArrayList();
            System.Text.StringBuilder columns =null;

            foreach (DataColumn tempDBColumn in dt.Columns)
            {
                tempTableColumn = tempDBColumn.ColumnName;
                // A null inactiveCol means every column is exported. Columns missing from mapHash
                // are skipped.
                if ((inactiveCol == null) || ((null != inactiveCol) && (!inactiveCol.Contains(tempTableColumn))))
                {
                    if ((null != mapHash) && (mapHash.ContainsKey(tempTableColumn)) == true)
                    {
                        tempMap = (string)mapHash[tempTableColumn];
                        mapBreakup = tempMap.Split(':');
                        // Only entries of the form "Table:Column" with exactly one colon are used;
                        // any other entry is skipped without error.
                        if (2 == mapBreakup.Length)
                        {

                            bsTierTableName = mapBreakup[0].TrimStart().TrimEnd();
                            bsTierColumnName = mapBreakup[1].TrimStart().TrimEnd();

                            // Column names containing spaces are collected and passed to SaveData
                            // separately from the column list.
                            if (bsTierColumnName.IndexOf(' ') != -1)
                            {
                                colHasSpaces.Add(bsTierColumnName);
                            }

                            if (mTableName == "")
                                mTableName = bsTierTableName;

                            // This throw sits outside the try below, so it reaches the caller
                            // unwrapped and before anything is saved.
                            if (mTableName != bsTierTableName)
                                throw new WelbetoException("Export to AS400 Database Failure \n The Table Name must be the same for all Map entries. \n Invalid Map item - " + tempMap);

                            // For example, the entry "ORDERS : Qty" yields "[Qty]" for a DataTable
                            // column named Qty, and "[Qty] AS [Quantity]" for one named Quantity.
                            if (tempTableColumn == bsTierColumnName)
                                colName.Add(string.Format("[{0}]", bsTierColumnName));
                            else
                            colName.Add(string.Format("[{0}] AS [{1}]", bsTierColumnName, tempTableColumn));
                       }
                    }
                }
            }

            // With no usable map entries nothing is saved, false is returned and mTableName stays
            // "".
            if (colName.Count > 0)
            {
                columns = new System.Text.StringBuilder();
                try
                {
                    // Entries are joined with ", " except after the last, so three entries give
                    // "[A], [B] AS [X], [C]".
                    var colCount = 1;
                    foreach (string s in colName)
                    {
                        if (colCount == colName.Count)
                        {
                            columns.Append(s);
                        }
                        else
                        {
                            columns.AppendFormat("{0}, ", s);
                        }
                        colCount++;
                    }

                    // This renames the caller's DataTable, and the new name remains after return.
                    dt.TableName = mTableName;
                    // Add throws ArgumentException if dt already belongs to another DataSet; that
                    // exception is wrapped by the general catch.
                    bsTable.Tables.Add(dt);

                    mIExportData.SaveData(bsTable, mTableName, columns.ToString(), colHasSpaces);

                    retVal = true;
                }
                catch (Topos.TPDataTier.DataTierException exc)
                {
                    // Every failure, data-tier or otherwise, is rethrown as WelbetoException
                    // carrying only the message, so the original stack trace is lost.
                    throw new WelbetoException("Export to AS400 Database Failure" + exc.Message);
                }
                catch (Exception exc)
                {
                    // The message is appended directly after the prefix with no separator.
                    throw new WelbetoException("Export to AS400 Database Failure" + exc.Message);
                }
                finally
                {
                    // This runs on success and failure alike, detaching the caller's table from
                    // the temporary DataSet.
                    if (bsTable.Tables.Contains(dt.TableName) && bsTable.Tables.CanRemove(dt))
                    {
                        bsTable.Tables.Remove(dt);
                    }
                }
            }

            return retVal;
        }

        public bool AutoExport(DataTable dt, ArrayList inactiveCol, Hashtable map)
        {
            // Behaves exactly like Export, including its return value and exceptions.
            return Export(dt, inactiveCol, map);
        }
        
        public bool Preview(DataTable dt, ArrayList inactiveCol, Hashtable mapHash, StreamWriter sw)
        {

            return false;
        }

        public string GetExportStatus()
        {
            // The timestamp is the time of this call, not of the export, and the table name is
            // whatever the latest Export left, possibly "".
            DateTime myDate = DateTime.Now;
            return string.Format("Exported On: ( {0}  at {1} )   To AS400 Table - {2}", myDate.ToShortDateString(), myDate.ToLongTimeString(), mTableName);
        }

        public bool HasExtProperties
        {
            // The setter ignores its value.
            set { }
            get
            {
                return false;
            }
        }


        #endregion
    }
}
