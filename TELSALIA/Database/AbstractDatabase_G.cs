/*
 * Base for databases that are saved to and loaded from XML files. Typed databases keep their
 * entries in two forms: the Datas list, which the XML serializer writes and reads, and an ID-keyed
 * Map, which every lookup uses. Loading deserializes the list and then MapDatas rebuilds Map from
 * it; saving first runs UnmapDatas to rebuild the list from Map, so entries added through AddData,
 * which only touches Map, reach the file. GetData throws on a missing ID.
 */
using TELSALIA.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace TELSALIA.Database
{
    public abstract class AbstractDatabase_G
    {
        public const string DATABASES_FOLDER = "Databases";
        public const string DATABASE_FILE_EXTENSION = ".xml";

        public abstract void ClearDatas();
        public virtual void MapDatas() { }
        public virtual void UnmapDatas() { }
        public virtual void AddData(IData_G _data) { }

        public void SaveDatabaseIn(FolderLocation _folderLocation, string _relativeFilePath)
        {
            // With PERSISTENT_DATA a Databases folder goes in front of the relative path, and
            // Path.Combine skips the empty segment for other locations; e.g.
            // "TELSALIA/Databases/Strings.xml" becomes the persistent folder path +
            // Databases/TELSALIA/Databases/Strings.xml.
            SaveDatabase(new FileInfo(Path.Combine(Utils_G.GetFolderLocationPath(_folderLocation), _folderLocation == FolderLocation.PERSISTENT_DATA ? DATABASES_FOLDER : string.Empty, _relativeFilePath)));
        }

        /// <summary>
        /// Save the database
        /// </summary>
        public void SaveDatabase(FileInfo _fileInfo)
        {
            Debug.Log($"Save database in: {_fileInfo.FullName}");

            // Must run before serialization, or entries added since loading would be missing from
            // the written list.
            UnmapDatas();

            if (!Directory.Exists(_fileInfo.Directory.FullName))
            {
                Directory.CreateDirectory(_fileInfo.Directory.FullName);
            }

            // FileMode.Create overwrites an existing file.
            Serialization_G.SerializeIntoFileStream(this, _fileInfo, FileMode.Create);
        }

        public static DatabaseType LoadDatabaseFrom<DatabaseType>(FolderLocation _folderLocation, string _relativeFilePath, bool _optional = false) where DatabaseType : AbstractDatabase_G, new()
        {
            FileInfo fileInfo = new FileInfo(Path.Combine(Utils_G.GetFolderLocationPath(_folderLocation), _folderLocation == FolderLocation.PERSISTENT_DATA ? DATABASES_FOLDER : string.Empty, _relativeFilePath));

            // A missing optional file gives an empty database; a missing required one throws on
            // loading.
            if (!fileInfo.Exists && _optional)
            {
                return new DatabaseType();
            }
            else
            {
                return LoadDatabase<DatabaseType>(fileInfo);
            }
        }

        public static DatabaseType LoadDatabase<DatabaseType>(FileInfo _fileInfo) where DatabaseType : AbstractDatabase_G, new()
        {
            Debug.Log($"AbstractDatabase_G > Load >> Deserialize {_fileInfo.FullName}");
            DatabaseType database = Serialization_G.DeserializeFromFileStream<DatabaseType>(_fileInfo);
            // Rebuilds Map from the deserialized list and raises the shared ID counter to the
            // largest loaded ID.
            database.MapDatas();
            Debug_G.PrintSuccess($"AbstractDatabase_G > Load >> Deserialize {_fileInfo.FullName}");
            return database;
        }
    }

    /// <summary>
    /// All assets that are serializable and linked to an ID
    /// </summary>
    public abstract class AbstractDatabase_G<AbstractData> : AbstractDatabase_G where AbstractData : IData_G
    {
        [XmlArray("Datas"), XmlArrayItem("Data")]
        public List<AbstractData> Datas { get; set; } = new List<AbstractData>();
        protected Dictionary<int, AbstractData> Map { get; set; } = new Dictionary<int, AbstractData>();

        public override void MapDatas()
        {
            base.MapDatas();

            Map.Clear();

            // Starts at -1 so an empty list leaves the shared counter unchanged. Example: IDs 0, 3
            // and 7 raise the counter to at least 7, so the next generated ID is 8 or higher.
            int largestID = -1;

            foreach (AbstractData data in Datas)
            {
                data.Map();
                // Dictionary.Add throws if two entries in the file share an ID.
                Map.Add(data.ID, data);

                largestID = Math.Max(largestID, data.ID);
            }

            DatabaseUtils_G.UpdateHighestID(largestID);
        }

        public override void UnmapDatas()
        {
            base.UnmapDatas();

            // Entries are written back in Map's enumeration order, each after its Unmap call.
            Datas.Clear();

            foreach (AbstractData data in Map.Values)
            {
                data.Unmap();
                Datas.Add(data);
            }
        }

        public int DataCount => Map.Count;

        public override void AddData(IData_G _data)
        {
            // A _data of another type throws InvalidCastException and a duplicate ID throws
            // ArgumentException; Datas stays as it is until the next save.
            Map.Add(_data.ID, (AbstractData)_data);
        }

        public override void ClearDatas()
        {
            Datas.Clear();
            Map.Clear();
        }

        public bool HasData(int _ID)
        {
            return Map.ContainsKey(_ID);
        }

        public bool HasData(AbstractData _data)
        {
            return Map.ContainsValue(_data);
        }

        public AbstractData GetData(int _ID)
        {
            if (!Map.TryGetValue(_ID, out AbstractData data))
            {
                throw new MissingDataException(_ID);
            }

            return data;
        }

        public List<AbstractData> GetDatas()
        {
            return new List<AbstractData>(Map.Values);
        }

        public AbstractData GetRandomData()
        {
            // Unity's integer Random.Range excludes the maximum, so with 3 entries the index is 0,
            // 1 or 2; with none it is 0, the loop does not run and the exception is thrown.
            int dataIndex = UnityEngine.Random.Range(0, Map.Count);
            int currentIndex = 0;

            foreach (AbstractData data in Map.Values)
            {
                if(currentIndex == dataIndex)
                {
                    return data;
                }

                currentIndex++;
            }

            throw new ShouldNotHappenedException();
        }

        public int GetRandomID()
        {
            return GetRandomData().ID;
        }
    }
}
