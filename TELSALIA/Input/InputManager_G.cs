/*
 * Sets up the database service for the scene. Awake creates the manager, registers it as
 * IDatabases_G and loads the databases. OnDestroy works in reverse order, unloading the databases
 * before removing the service.
 */
using TELSALIA.API;
using TELSALIA.Database;
using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA.Input
{
    public class InputManager_G : MonoBehaviour
    {
        public static InputManager_G? Instance { get; private set; }

        private DatabaseManager_G DatabaseManager { get; set; } = null!;


        private void Awake()
        {
            DatabaseManager = new DatabaseManager_G();
            TELSALIA.Service.Services_G.Add<Database.API.IDatabases_G>(DatabaseManager);

            TELSALIA.Database.API.API_Database.Databases.LoadDatabases();
        }

        private void OnDestroy()
        {
            TELSALIA.Database.API.API_Database.Databases.UnloadDatabases();

            TELSALIA.Service.Services_G.Remove<Database.API.IDatabases_G>(DatabaseManager);
            DatabaseManager = null;
        }
    }
}
