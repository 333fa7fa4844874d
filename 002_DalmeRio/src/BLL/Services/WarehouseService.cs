/*
 * Exposes reads and writes of store (Warehouse) records, each forwarded to a WarehouseRepository
 * that is created and disposed within the single call. Calls share no state and need no particular
 * order.
 */
using System.Collections.Generic;
using DalmeRio.Common.Models;
using DalmeRio.Data.Repositories;

namespace DalmeRio.BLL.Services
{
    /// <summary>
    /// 门店服务类
    /// 负责门店业务逻辑处理
    /// </summary>
    public class WarehouseService
    {
        /// <summary>
        /// 查询所有门店信息
        /// </summary>
        /// <returns>门店信息列表</returns>
        public List<Warehouse> GetAll()
        {
            using (var repository = new WarehouseRepository())
            {
                // Returns the full store list, whereas GetFirst below yields a single store.
                return repository.GetAll();
            }
        }

        /// <summary>
        /// 查询第一个门店信息
        /// </summary>
        /// <returns>门店信息</returns>
        public Warehouse GetFirst()
        {
            using (var repository = new WarehouseRepository())
            {
                // Program.InitializeCurrentWarehouse calls this at startup and stores the result
                // as the current store. A null result there brings up a warning and exits with
                // code 1 once the box returns OK.
                return repository.GetFirst();
            }
        }

        /// <summary>
        /// 根据门店编号查询门店信息
        /// </summary>
        /// <param name="warehouseId">门店编号</param>
        /// <returns>门店信息</returns>
        public Warehouse GetByWarehouseId(string warehouseId)
        {
            using (var repository = new WarehouseRepository())
            {
                // Stores are identified by the warehouseId string here and in Delete; Add and
                // Update take the whole Warehouse object.
                return repository.GetByWarehouseId(warehouseId);
            }
        }

        /// <summary>
        /// 添加门店信息
        /// </summary>
        /// <param name="warehouse">门店信息对象</param>
        /// <returns>是否添加成功</returns>
        public bool Add(Warehouse warehouse)
        {
            using (var repository = new WarehouseRepository())
            {
                return repository.Add(warehouse);
            }
        }

        /// <summary>
        /// 更新门店信息
        /// </summary>
        /// <param name="warehouse">门店信息对象</param>
        /// <returns>是否更新成功</returns>
        public bool Update(Warehouse warehouse)
        {
            using (var repository = new WarehouseRepository())
            {
                return repository.Update(warehouse);
            }
        }

        /// <summary>
        /// 删除门店信息
        /// </summary>
        /// <param name="warehouseId">门店编号</param>
        /// <returns>是否删除成功</returns>
        public bool Delete(string warehouseId)
        {
            using (var repository = new WarehouseRepository())
            {
                return repository.Delete(warehouseId);
            }
        }
    }
}
