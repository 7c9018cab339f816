/*
 * Concrete database manager that holds the string database from the base class plus an Xbox input
 * database added in its constructor, and serves as a service under several interfaces. Saving and
 * loading use fixed XML paths under the persistent data location; loading marks both files
 * optional, so a run without them gives empty databases. GetXboxInputMapping looks up the entry
 * for an input and returns the text of its name string. ImportDatabases reads no files here and
 * only logs counts.
 */
using TELSALIA.Database.API;
using TELSALIA.Input;
using TELSALIA.Service;
using TELSALIA.Utils;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TELSALIA.Database
{
    public class DatabaseManager_G : AbstractDatabaseManager_G, IDatabases_G, IDatabases, IService_G, System.IDisposable
    {
        private XboxInputDatabase_G XboxInputs => GetDatabase<XboxInputDatabase_G>();

        List<System.Type> IService_G.Dependencies { get; }

        public DatabaseManager_G()
        {
            AddDatabase(new XboxInputDatabase_G(), true);
        }

        public void Dispose()
        {
            // Removes only the Xbox input database; the string database stays in place.
            RemoveDatabase<XboxInputDatabase_G>();
        }

        public override void ClearDatabases()
        {
            base.ClearDatabases();

            // XboxInputs exists from construction, like the string database.
            XboxInputs.ClearDatas();
        }

        protected override IEnumerator ImportDatabases(FolderLocation _folderLocation, string _relativeFolderPath)
        {
            Debug.Log("DatabaseManager_G > ImportDatabases");
            // Yields once, which in a Unity coroutine waits one frame, before logging.
            yield return null;

            Debug.Log($"Strings count: {Strings.DataCount}");
            Debug.Log($"XboxInputs count: {XboxInputs.DataCount}");
        }

        void IDatabases.SaveDatabases()
        {
            Debug.Log("DatabaseManager_G > SaveDatabases");

            // Both files go under the persistent data path in TELSALIA/Databases, and the base adds
            // another Databases folder in front.
            SaveDatabaseIn<StringDatabase_G>(FolderLocation.PERSISTENT_DATA, Path.Combine("TELSALIA", AbstractDatabase_G.DATABASES_FOLDER, "Strings.xml"));

            SaveDatabaseIn<XboxInputDatabase_G>(FolderLocation.PERSISTENT_DATA, Path.Combine("TELSALIA", AbstractDatabase_G.DATABASES_FOLDER, "XboxInputs.xml"));
        }

        void IDatabases.LoadDatabases()
        {
            Debug.Log("DatabaseManager_G > LoadDatabases");

            // Each load replaces the held instance through AddDatabase, so Strings and XboxInputs
            // read afterwards give the loaded copies.
            LoadDatabaseFrom<StringDatabase_G>(FolderLocation.PERSISTENT_DATA, Path.Combine("TELSALIA", AbstractDatabase_G.DATABASES_FOLDER, "Strings.xml"), true);

            LoadDatabaseFrom<XboxInputDatabase_G>(FolderLocation.PERSISTENT_DATA, Path.Combine("TELSALIA", AbstractDatabase_G.DATABASES_FOLDER, "XboxInputs.xml"), true);

            Debug.Log($"DatabaseManager_G > String count: {Strings.DataCount}");
            Debug.Log($"XboxInputs count: {XboxInputs.DataCount}");
        }

        void IDatabases.UnloadDatabases()
        {
            Dispose();
        }

        string IDatabases.GetString(int _ID)
        {
            return Strings.GetData(_ID).Value;
        }

        int IDatabases.GetStringID(string _value)
        {
            return Strings.GetDataByValue(_value).ID;
        }

        string IDatabases_G.GetXboxInputMapping(XboxInput_G _xboxInput)
        {
            // Throws MissingDataException when the input has no entry; an entry whose NameID is
            // not in the string database makes Strings.GetData throw as well.
            return ((IDatabases)this).GetString(XboxInputs.GetInputMapping(_xboxInput).NameID);
        }
    }
}
