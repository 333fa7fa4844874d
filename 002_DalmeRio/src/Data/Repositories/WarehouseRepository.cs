/*
 * Reads and writes warehouse rows in tbl_warehouse through a SQLiteHelper opened on
 * Config.DatabasePath for the repository's lifetime. Single-row lookups take the first element of
 * the returned list, or null when the list is empty. Writes bind values from anonymous objects
 * whose member names match the SQL placeholders. Add, Update and Delete report success as at least
 * one affected row, and Update and Delete locate the row by WareHouseID.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using DalmeRio.Common;
using DalmeRio.Common.Models;
using DalmeRio.Data.Helpers;

namespace DalmeRio.Data.Repositories
{
    /// <summary>
    /// Dispose releases the helper, and any call made after Dispose would reach a null _dbHelper.
    /// </summary>
    public class WarehouseRepository : IDisposable
    {
        private SQLiteHelper _dbHelper;

        public WarehouseRepository()
        {
            _dbHelper = new SQLiteHelper(Config.DatabasePath);
        }

        public List<Warehouse> GetAll()
        {
            string sql = "SELECT * FROM tbl_warehouse";
            return _dbHelper.ExecuteList<Warehouse>(sql);
        }

        /// <summary>
        /// There is no ORDER BY, so which row counts as first is left to SQLite. Returns null when
        /// the table is empty.
        /// </summary>
        public Warehouse GetFirst()
        {
            string sql = "SELECT * FROM tbl_warehouse LIMIT 1";
            var list = _dbHelper.ExecuteList<Warehouse>(sql);
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>
        /// WareHouseID is matched exactly, and the method returns null when no row has it.
        /// </summary>
        public Warehouse GetByWarehouseId(string warehouseId)
        {
            string sql = "SELECT * FROM tbl_warehouse WHERE WareHouseID = @warehouseId";
            var parameters = new { warehouseId };
            var list = _dbHelper.ExecuteList<Warehouse>(sql, parameters);
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>
        /// The column list, the VALUES list and the parameter object below must stay in step. A new
        /// column needs an entry in all three, spelled the same way.
        /// </summary>
        public bool Add(Warehouse warehouse)
        {
            string sql = @"INSERT INTO tbl_warehouse (TId, TId_local, TCreateTime, TAccount, ModifyMan, ModifyDate, CreateMan, CreateDate, 
                           WareHouseID, menuNo, WareHouseName, WareHouseMan, WareHouseAddr, WareHouseZip, WareHouseEmail, 
                           WareHouseTel, WareHouseFax, WarehouseType, WarehouseAppVersion, WarehouseBank, WarehouseBankNo, 
                           WarehouseTaxNo, Remark, WareCat, wareProp, pWareID, WareCity, bindPcName, upFlag, StartDate, 
                           EndDate, RegState, XfPrice, wareState, OrdPayFlag, wareBonus, wareProv, wareArea, wareCtrlCmd, 
                           WareShipAddr, upFileName, WareType, VirtualWareId) 
                           VALUES (@TId, @TId_local, @TCreateTime, @TAccount, @ModifyMan, @ModifyDate, @CreateMan, @CreateDate, 
                           @WareHouseID, @menuNo, @WareHouseName, @WareHouseMan, @WareHouseAddr, @WareHouseZip, @WareHouseEmail, 
                           @WareHouseTel, @WareHouseFax, @WarehouseType, @WarehouseAppVersion, @WarehouseBank, @WarehouseBankNo, 
                           @WarehouseTaxNo, @Remark, @WareCat, @wareProp, @pWareID, @WareCity, @bindPcName, @upFlag, @StartDate, 
                           @EndDate, @RegState, @XfPrice, @wareState, @OrdPayFlag, @wareBonus, @wareProv, @wareArea, @wareCtrlCmd, 
                           @WareShipAddr, @upFileName, @WareType, @VirtualWareId)";
            // Each member takes its name from the Warehouse property it reads. For example,
            // warehouse.TId becomes a member named TId, which lines up with @TId.
            var parameters = new
            {
                warehouse.TId, warehouse.TId_local, warehouse.TCreateTime, warehouse.TAccount,
                warehouse.ModifyMan, warehouse.ModifyDate, warehouse.CreateMan, warehouse.CreateDate,
                warehouse.WareHouseID, warehouse.menuNo, warehouse.WareHouseName, warehouse.WareHouseMan,
                warehouse.WareHouseAddr, warehouse.WareHouseZip, warehouse.WareHouseEmail, warehouse.WareHouseTel,
                warehouse.WareHouseFax, warehouse.WarehouseType, warehouse.WarehouseAppVersion, warehouse.WarehouseBank,
                warehouse.WarehouseBankNo, warehouse.WarehouseTaxNo, warehouse.Remark, warehouse.WareCat,
                warehouse.wareProp, warehouse.pWareID, warehouse.WareCity, warehouse.bindPcName, warehouse.upFlag,
                warehouse.StartDate, warehouse.EndDate, warehouse.RegState, warehouse.XfPrice, warehouse.wareState,
                warehouse.OrdPayFlag, warehouse.wareBonus, warehouse.wareProv, warehouse.wareArea,
                warehouse.wareCtrlCmd, warehouse.WareShipAddr, warehouse.upFileName, warehouse.WareType, warehouse.VirtualWareId
            };
            return _dbHelper.ExecuteNonQuery(sql, parameters) > 0;
        }

        /// <summary>
        /// TId is neither set nor bound, so Update never changes it. WareHouseID only identifies
        /// the row and is not changed either. Returns false when no row has that id.
        /// </summary>
        public bool Update(Warehouse warehouse)
        {
            string sql = @"UPDATE tbl_warehouse SET TId_local = @TId_local, TCreateTime = @TCreateTime, TAccount = @TAccount, 
                           ModifyMan = @ModifyMan, ModifyDate = @ModifyDate, CreateMan = @CreateMan, CreateDate = @CreateDate, 
                           menuNo = @menuNo, WareHouseName = @WareHouseName, WareHouseMan = @WareHouseMan, WareHouseAddr = @WareHouseAddr, 
                           WareHouseZip = @WareHouseZip, WareHouseEmail = @WareHouseEmail, WareHouseTel = @WareHouseTel, 
                           WareHouseFax = @WareHouseFax, WarehouseType = @WarehouseType, WarehouseAppVersion = @WarehouseAppVersion, 
                           WarehouseBank = @WarehouseBank, WarehouseBankNo = @WarehouseBankNo, WarehouseTaxNo = @WarehouseTaxNo, 
                           Remark = @Remark, WareCat = @WareCat, wareProp = @wareProp, pWareID = @pWareID, WareCity = @WareCity, 
                           bindPcName = @bindPcName, upFlag = @upFlag, StartDate = @StartDate, EndDate = @EndDate, RegState = @RegState, 
                           XfPrice = @XfPrice, wareState = @wareState, OrdPayFlag = @OrdPayFlag, wareBonus = @wareBonus, 
                           wareProv = @wareProv, wareArea = @wareArea, wareCtrlCmd = @wareCtrlCmd, WareShipAddr = @WareShipAddr, 
                           upFileName = @upFileName, WareType = @WareType, VirtualWareId = @VirtualWareId 
                           WHERE WareHouseID = @WareHouseID";
            // WareHouseID is included only to fill the WHERE clause.
            var parameters = new
            {
                warehouse.TId_local, warehouse.TCreateTime, warehouse.TAccount,
                warehouse.ModifyMan, warehouse.ModifyDate, warehouse.CreateMan, warehouse.CreateDate,
                warehouse.menuNo, warehouse.WareHouseName, warehouse.WareHouseMan,
                warehouse.WareHouseAddr, warehouse.WareHouseZip, warehouse.WareHouseEmail, warehouse.WareHouseTel,
                warehouse.WareHouseFax, warehouse.WarehouseType, warehouse.WarehouseAppVersion, warehouse.WarehouseBank,
                warehouse.WarehouseBankNo, warehouse.WarehouseTaxNo, warehouse.Remark, warehouse.WareCat,
                warehouse.wareProp, warehouse.pWareID, warehouse.WareCity, warehouse.bindPcName, warehouse.upFlag,
                warehouse.StartDate, warehouse.EndDate, warehouse.RegState, warehouse.XfPrice, warehouse.wareState,
                warehouse.OrdPayFlag, warehouse.wareBonus, warehouse.wareProv, warehouse.wareArea,
                warehouse.wareCtrlCmd, warehouse.WareShipAddr, warehouse.upFileName, warehouse.WareType, warehouse.VirtualWareId,
                warehouse.WareHouseID
            };
            return _dbHelper.ExecuteNonQuery(sql, parameters) > 0;
        }

        /// <summary>
        /// Returns false when no row had that id.
        /// </summary>
        public bool Delete(string warehouseId)
        {
            string sql = "DELETE FROM tbl_warehouse WHERE WareHouseID = @warehouseId";
            var parameters = new { warehouseId };
            return _dbHelper.ExecuteNonQuery(sql, parameters) > 0;
        }

        /// <summary>
        /// Sets the helper to null after disposing it, so a second Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_dbHelper != null)
            {
                _dbHelper.Dispose();
                _dbHelper = null;
            }
        }
    }
}
