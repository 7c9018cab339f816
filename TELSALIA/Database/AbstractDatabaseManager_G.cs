/*
 * Holds database objects looked up by their type and routes typed reads and writes to them, with a
 * string database added at construction. Each string is stored once and referred to by an integer
 * ID; named data keeps the ID of its name string, so a name lookup first turns the name into that
 * ID and then scans the named database. New string and data IDs come from the shared counter in
 * DatabaseUtils_G, which loading raises past the IDs read from disk. Importing clears the
 * databases and resets that counter first, then runs the subclass's ImportDatabases coroutine.
 */
using TELSALIA.Database.API;
using TELSALIA.Utils;
using System.Collections;
using System.IO;
using UnityEngine;

namespace TELSALIA.Database
{
    public abstract class AbstractDatabaseManager_G : IDatabaseManager_G
    {
        private TyppedDictionary<AbstractDatabase_G> Databases { get; } = new TyppedDictionary<AbstractDatabase_G>();
        private IDatabaseManager_G Instance => this;

        protected AbstractDatabaseManager_G()
        {
            AddDatabase(new StringDatabase_G(), true);
        }

        /// <summary>
        /// With the default true, a database of the same type is removed before the new one is
        /// added, so loading replaces the existing instance.
        /// </summary>
        protected void AddDatabase<Database>(Database _database, bool _removePreviousDatabase = true) where Database : AbstractDatabase_G
        {
            if(_removePreviousDatabase && ContainsDatabase<Database>())
            {
                RemoveDatabase<Database>();
            }

            Databases.Add(_database);
        }

        protected Database GetDatabase<Database>() where Database : AbstractDatabase_G
        {
            return Databases.Get<Database>();
        }

        protected bool ContainsDatabase<Database>() where Database : AbstractDatabase_G
        {
            return Databases.Contains<Database>();
        }

        protected void RemoveDatabase<Database>() where Database : AbstractDatabase_G
        {
            Databases.Remove<Database>();
        }

        /// <summary>
        /// Resets the ID counter to -1, so the next generated ID is 0, and empties only the string
        /// database; subclasses clear their own.
        /// </summary>
        public virtual void ClearDatabases()
        {
            DatabaseUtils_G.ClearID();
            Strings.ClearDatas();
        }

        public IEnumerator ClearAndImportDatabases(FolderLocation _folderLocation, string _relativeFolderPath)
        {
            ClearDatabases();
            yield return ImportDatabases(_folderLocation, _relativeFolderPath);
        }

        protected abstract IEnumerator ImportDatabases(FolderLocation _folderLocation, string _relativeFolderPath);

        protected IEnumerator ImportDatabase(AbstractReader_G _databaseReader, string _absoluteFilePath)
        {
            yield return _databaseReader.ReadFile(new FileInfo(_absoluteFilePath));
        }

        protected IEnumerator ImportDatabaseFrom(AbstractReader_G _databaseReader, FolderLocation _folderLocation, string _relativeFilePath, bool _optional = false)
        {
            string absoluteFilePath = Utils_G.GetAbsolutePath(_folderLocation, _relativeFilePath);

            Debug.Log($"Import database from: {absoluteFilePath}");

            // On Android the file is read through a web request whose result is the enumerator's
            // last Current value, taken as text; the _optional flag is consulted only on other
            // platforms.
            if (Application.platform == RuntimePlatform.Android)
            {
                IEnumerator webRequest = Utils_G.WebRequestAsync(absoluteFilePath);
                yield return webRequest;

                _databaseReader.ReadContent(webRequest.Current as string);
            }
            else
            {
                FileInfo fileInfo = new FileInfo(absoluteFilePath);

                // A missing optional file is skipped; a missing required one throws on reading.
                if (fileInfo.Exists || !_optional)
                {
                    yield return _databaseReader.ReadFile(fileInfo);
                }
            }
        }

        protected void LoadDatabaseFrom<Database>(FolderLocation _folderLocation, string _relativeFilePath, bool _optional = false) where Database : AbstractDatabase_G, new()
        {
            AddDatabase(AbstractDatabase_G.LoadDatabaseFrom<Database>(_folderLocation, _relativeFilePath, _optional), true);
        }

        protected void SaveDatabaseIn<Database>(FolderLocation _folderLocation, string _relativeFilePath) where Database : AbstractDatabase_G
        {
            GetDatabase<Database>().SaveDatabaseIn(_folderLocation, _relativeFilePath);
        }

        /// <summary>
        /// Fetched on every access, so after LoadDatabaseFrom replaces the string database this
        /// returns the new instance.
        /// </summary>
        protected StringDatabase_G Strings => GetDatabase<StringDatabase_G>();

        /// <summary>
        /// A value missing from the string database makes GetDataByValue log an error and return
        /// null, so reading ID then throws.
        /// </summary>
        public int GetStringIDByValue(string _value)
        {
            return GetStringDataByValue(_value).ID;
        }

        public string GetStringValue(int _ID)
        {
            return GetStringDataByID(_ID).Value;
        }

        public int GetOrAddStringIDByValue(string _value)
        {
            return GetOrAddStringByValue(_value).ID;
        }

        private void AddStringData(StringData_G _data)
        {
            Strings.AddData(_data);
        }

        private StringData_G GetStringDataByID(int _ID)
        {
            return Strings.GetData(_ID);
        }

        private StringData_G GetStringDataByValue(string _value)
        {
            return Strings.GetDataByValue(_value);
        }

        /// <summary>
        /// Example: after ClearDatabases, the first unknown value gets ID 0; asking again for the
        /// same value finds it and adds nothing.
        /// </summary>
        private StringData_G GetOrAddStringByValue(string _value)
        {
            if (!Strings.HasDataByValue(_value, out StringData_G data))
            {
                data = new StringData_G(DatabaseUtils_G.GenerateNewID(), _value);
                AddStringData(data);
            }

            return data;
        }

        public System.Collections.Generic.List<DataType> GetDatas<Database, DataType>() where Database : AbstractDatabase_G<DataType> where DataType : IData_G
        {
            // GetDatas builds a new list from the map, so changing the returned list leaves the
            // database as it was.
            return GetDatabase<Database>().GetDatas();
        }

        public int GetDataCount<Database, DataType>() where Database : AbstractDatabase_G<DataType> where DataType : IData_G
        {
            return GetDatabase<Database>().DataCount;
        }

        public void AddData<Database, DataType>(DataType _data) where Database : AbstractDatabase_G<DataType> where DataType : IData_G
        {
            GetDatabase<Database>().AddData(_data);
        }

        public DataType GetData<Database, DataType>(int _ID) where Database : AbstractDatabase_G<DataType> where DataType : IData_G
        {
            return GetDatabase<Database>().GetData(_ID);
        }

        public bool HasData<Database, DataType>(int _ID) where Database : AbstractDatabase_G<DataType> where DataType : IData_G
        {
            return GetDatabase<Database>().HasData(_ID);
        }

        /// <summary>
        /// Trace from an empty state: the name string gets ID 0, GetOrAddDataByName finds that
        /// string again, finds no data with NameID 0, and adds one with ID 1 and NameID 0.
        /// </summary>
        public DataType AddDataByName<Database, DataType>(string _name) where Database : AbstractNamedDatabase_G<DataType> where DataType : AbstractNamedData_G, new()
        {
            Instance.GetOrAddStringIDByValue(_name);

            return GetOrAddDataByName<Database, DataType>(_name);
        }

        public DataType GetDataByName<Database, DataType>(string _name) where Database : AbstractNamedDatabase_G<DataType> where DataType : AbstractNamedData_G
        {
            // An unknown name takes the same null path as GetStringIDByValue; a known name with no
            // matching data logs an error and returns default.
            int nameID = Instance.GetStringIDByValue(_name);
            return GetDatabase<Database>().GetDataByNameID(nameID);
        }

        protected DataType GetOrAddDataByName<Database, DataType>(string _name) where Database : AbstractNamedDatabase_G<DataType> where DataType : AbstractNamedData_G, new()
        {
            int nameID = Instance.GetOrAddStringIDByValue(_name);

            if (GetDatabase<Database>().HasDataByNameID(nameID, out DataType data))
            {
                return data;
            }

            // The new data takes the next value of the shared counter, which is one above the
            // string ID just generated when the name was new.
            data = new DataType
            {
                ID = DatabaseUtils_G.GenerateNewID(),
                NameID = nameID
            };

            AddData<Database, DataType>(data);

            return data;
        }
    }
}
