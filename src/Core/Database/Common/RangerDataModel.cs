using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.Diagnostics;
using SQLite;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.Database.Common
{
    /// <summary>
    /// Base of the app's data models. All models share one database file, in the folder named by
    /// the RANGER_DATA_FOLDER setting (the app's private folder when unset); each model creates
    /// its tables on first use.
    /// </summary>
    public abstract class RangerDataModel
    {
        #region Constants
        public const string DATABASE_FOLDER_SETTING = "RANGER_DATA_FOLDER";
        public const string DATABASE_FILE_NAME = "Ranger.db3";
        #endregion

        #region Members
        private static readonly object s_oConnectionLock = new object();
        private static SQLiteAsyncConnection s_oConnection;
        private static string s_sConnectionPath;
        // The tables created, per connection, so a model that finishes on an old connection marks nothing on the new one.
        private static readonly ConditionalWeakTable<SQLiteAsyncConnection, ConcurrentDictionary<Type, bool>> s_oInitialized = new ConditionalWeakTable<SQLiteAsyncConnection, ConcurrentDictionary<Type, bool>>();
        #endregion

        #region Abstract Members
        protected abstract Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn);

        protected abstract Task<int> DropTables(SQLiteAsyncConnection oConn);
        #endregion

        #region Connection
        /// <summary>
        /// The shared connection to the app's database file.
        /// </summary>
        protected SQLiteAsyncConnection GetConnection()
        {
            string sFolder = System.Environment.GetEnvironmentVariable(DATABASE_FOLDER_SETTING);
            if (string.IsNullOrEmpty(sFolder))
            {
                sFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }
            string sPath = Path.Combine(sFolder, DATABASE_FILE_NAME);
            lock (s_oConnectionLock)
            {
                if (s_oConnection == null || s_sConnectionPath != sPath)
                {
                    Logger.Trace("[RangerDataModel:GetConnection] sPath=" + sPath);
                    Directory.CreateDirectory(sFolder);
                    s_oConnection = new SQLiteAsyncConnection(sPath);
                    s_sConnectionPath = sPath;
                }
                return s_oConnection;
            }
        }

        /// <summary>
        /// Creates this model's tables once; true when they are ready.
        /// </summary>
        protected async Task<bool> Initialize(SQLiteAsyncConnection oConn)
        {
            ConcurrentDictionary<Type, bool> oTables = s_oInitialized.GetOrCreateValue(oConn);
            if (!oTables.ContainsKey(GetType()))
            {
                await CreateTables(oConn);
                oTables[GetType()] = true;
            }
            return true;
        }

        /// <summary>
        /// Drops this model's tables; the next use creates them again.
        /// </summary>
        public async Task<bool> Destroy()
        {
            Logger.Trace("[RangerDataModel:Destroy] " + GetType().Name);
            try
            {
                SQLiteAsyncConnection oConn = GetConnection();
                await DropTables(oConn);
                s_oInitialized.GetOrCreateValue(oConn).TryRemove(GetType(), out bool bIgnored);
                return true;
            }
            catch (Exception e)
            {
                Logger.Trace("[RangerDataModel:Destroy] EXCEPTION e=" + e);
                return false;
            }
        }

        private async Task<SQLiteAsyncConnection> GetInitializedConnection()
        {
            SQLiteAsyncConnection oConn = GetConnection();
            await Initialize(oConn);
            return oConn;
        }
        #endregion

        #region Queries
        /// <summary>
        /// Rows that match (all rows for a null match), sorted by oOrder; null on failure.
        /// </summary>
        protected async Task<List<T>> Query<T, TKey>(Expression<Func<T, bool>> oMatch, Expression<Func<T, TKey>> oOrder, bool bAscending = true) where T : BaseTable, new()
        {
            try
            {
                AsyncTableQuery<T> oQuery = (await GetInitializedConnection()).Table<T>();
                if (oMatch != null)
                {
                    oQuery = oQuery.Where(oMatch);
                }
                oQuery = bAscending ? oQuery.OrderBy(oOrder) : oQuery.OrderByDescending(oOrder);
                return await oQuery.ToListAsync();
            }
            catch (Exception e)
            {
                Logger.Trace("[RangerDataModel:Query] EXCEPTION e=" + e);
                return null;
            }
        }

        /// <summary>
        /// The first matching row, or null.
        /// </summary>
        protected async Task<T> QueryFirst<T>(Expression<Func<T, bool>> oMatch) where T : BaseTable, new()
        {
            return await (await GetInitializedConnection()).Table<T>().Where(oMatch).FirstOrDefaultAsync();
        }

        /// <summary>
        /// The number of matching rows.
        /// </summary>
        protected Task<int> QueryCount<T>(Expression<Func<T, bool>> oMatch) where T : BaseTable, new()
        {
            return QueryCount(new List<Expression<Func<T, bool>>>() { oMatch });
        }

        /// <summary>
        /// The number of rows that match every one of the matches.
        /// </summary>
        protected async Task<int> QueryCount<T>(List<Expression<Func<T, bool>>> oMatches) where T : BaseTable, new()
        {
            AsyncTableQuery<T> oQuery = (await GetInitializedConnection()).Table<T>();
            foreach (Expression<Func<T, bool>> oMatch in oMatches)
            {
                oQuery = oQuery.Where(oMatch);
            }
            return await oQuery.CountAsync();
        }
        #endregion

        #region Inserts
        /// <summary>
        /// Replaces the rows that match with the item; true when it was inserted.
        /// </summary>
        protected Task<bool> Insert<T>(T oItem, Expression<Func<T, bool>> oReplaceMatch) where T : BaseTable, new()
        {
            return Insert(new List<T>() { oItem }, oReplaceMatch);
        }

        /// <summary>
        /// Replaces the rows that match with the items, in one transaction; true when all were
        /// inserted.
        /// </summary>
        protected async Task<bool> Insert<T>(List<T> oItems, Expression<Func<T, bool>> oReplaceMatch) where T : BaseTable, new()
        {
            int iInserted = 0;
            await (await GetInitializedConnection()).RunInTransactionAsync(oConn =>
            {
                if (oReplaceMatch != null)
                {
                    oConn.Table<T>().Delete(oReplaceMatch);
                }
                iInserted = oConn.InsertAll(oItems, false);
            });
            return iInserted == oItems.Count;
        }

        /// <summary>
        /// Inserts the rows in one transaction; returns how many were inserted.
        /// </summary>
        protected async Task<int> BulkInsert<T>(List<T> oItems) where T : BaseTable, new()
        {
            return await (await GetInitializedConnection()).InsertAllAsync(oItems);
        }

        /// <summary>
        /// Converts each source item to a row and inserts them in one transaction; returns how
        /// many were inserted.
        /// </summary>
        protected async Task<int> BulkInsert<TSource>(List<TSource> oItems, Func<TSource, BaseTable> fnConvert)
        {
            return await (await GetInitializedConnection()).InsertAllAsync(oItems.Select(fnConvert).ToList());
        }
        #endregion

        #region Updates and Deletes
        /// <summary>
        /// Applies the update to every matching row; false when no row matched. The rows are read,
        /// changed and written in one transaction under the connection's lock, so two updates of
        /// the same row from different tasks cannot undo each other.
        /// </summary>
        protected async Task<bool> Update<T>(Expression<Func<T, bool>> oMatch, Action<T> fnUpdate) where T : BaseTable, new()
        {
            int iUpdated = 0;
            await (await GetInitializedConnection()).RunInTransactionAsync(oConn =>
            {
                List<T> oRows = oConn.Table<T>().Where(oMatch).ToList();
                oRows.ForEach(fnUpdate);
                iUpdated = (oRows.Count > 0) ? oConn.UpdateAll(oRows, false) : 0;
            });
            return iUpdated > 0;
        }

        /// <summary>
        /// Deletes the matching rows; false when none matched.
        /// </summary>
        protected async Task<bool> Delete<T>(Expression<Func<T, bool>> oMatch) where T : BaseTable, new()
        {
            return await (await GetInitializedConnection()).Table<T>().DeleteAsync(oMatch) > 0;
        }

        /// <summary>
        /// Sets LastAlertDateTime to now on the matching rows.
        /// </summary>
        protected Task<bool> UpdateLastAlertDateTime<T>(Expression<Func<T, bool>> oMatch) where T : BaseTable, ILastAlertDateTime, new()
        {
            return Update(oMatch, oRow => oRow.LastAlertDateTime = DateTime.Now);
        }
        #endregion
    }
}
