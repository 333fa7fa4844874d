/*
 * Holds process-wide settings in static properties: Initialize records the database path and
 * version, and SetCurrentWarehouse sets the warehouse that PintFood.FromFoodInfo reads for
 * WareHouseName.
 */
using DalmeRio.Common.Enums;
using DalmeRio.Common.Models;

namespace DalmeRio.Common
{
    public static class Config
    {
        public static string DatabasePath { get; internal set; }
        public static DatabaseVersion DatabaseVersion { get; internal set; }
        /// <summary>
        /// Null until SetCurrentWarehouse has run.
        /// </summary>
        public static Warehouse CurrentWarehouse { get; internal set; }

        public static void Initialize(string databasePath, DatabaseVersion databaseVersion)
        {
            DatabasePath = databasePath;
            DatabaseVersion = databaseVersion;
        }

        public static void SetCurrentWarehouse(Warehouse warehouse)
        {
            CurrentWarehouse = warehouse;
        }
    }
}
