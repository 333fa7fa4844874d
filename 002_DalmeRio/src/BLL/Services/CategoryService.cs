/*
 * Exposes reads and writes of CatDefine category records by forwarding each call to
 * CategoryRepository. Every method creates its own repository inside a using block and disposes it
 * before returning. The class therefore keeps no state between calls, and its methods may be
 * called in any order.
 */
using System.Collections.Generic;
using DalmeRio.Common.Models;
using DalmeRio.Data.Repositories;

namespace DalmeRio.BLL.Services
{
    /// <summary>
    /// 商品分类服务类
    /// 负责商品分类业务逻辑处理
    /// </summary>
    public class CategoryService
    {
        /// <summary>
        /// 查询所有分类
        /// </summary>
        /// <returns>分类列表</returns>
        public List<CatDefine> GetAll()
        {
            // The return inside using still disposes the repository, after GetAll has produced the
            // list that is handed back.
            using (var repository = new CategoryRepository())
            {
                return repository.GetAll();
            }
        }

        /// <summary>
        /// 根据CodeNo查询分类
        /// </summary>
        /// <param name="catNo">CodeNo</param>
        /// <returns>分类信息</returns>
        public CatDefine GetByCatNo(string catNo)
        {
            using (var repository = new CategoryRepository())
            {
                // The lookup key is the catNo string; what comes back for an unknown code is
                // decided by the repository.
                return repository.GetByCatNo(catNo);
            }
        }

        /// <summary>
        /// 添加分类
        /// </summary>
        /// <param name="category">分类对象</param>
        /// <returns>是否添加成功</returns>
        public bool Add(CatDefine category)
        {
            using (var repository = new CategoryRepository())
            {
                return repository.Add(category);
            }
        }

        /// <summary>
        /// 更新分类信息
        /// </summary>
        /// <param name="category">分类对象</param>
        /// <returns>是否更新成功</returns>
        public bool Update(CatDefine category)
        {
            using (var repository = new CategoryRepository())
            {
                return repository.Update(category);
            }
        }

        /// <summary>
        /// 删除分类
        /// </summary>
        /// <param name="catNo">CodeNo</param>
        /// <returns>是否删除成功</returns>
        public bool Delete(string catNo)
        {
            using (var repository = new CategoryRepository())
            {
                // Delete is keyed by catNo, while Add and Update take the whole CatDefine object.
                return repository.Delete(catNo);
            }
        }
    }
}
