// Stands in for the vendor's cloud back-end: products, categories, stock, scale settings, from and into the store.
// ApiHost /api/FoodInfo/*, /api/CatDefine/AddCatDefine, /api/V2/FoodInfo/GetFoodInfoPackage;
// ApiHost244 StoreParaSet/SaveSCinfo, User/GetMSYproductId, FoodInfo/Get_pluinfo.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    internal static partial class Program
    {
        /// <summary>ApiHost244 paths (answered {IsError, Message, Data}).</summary>
        private static bool Is244(string path) =>
            path.StartsWith("/mbcardflow/") || path.StartsWith("/storeparaset/") || path.StartsWith("/user/") || path.StartsWith("/foodinfo/");

        private static bool RouteProducts(Req r, Reply rep, Sess s)
        {
            switch (r.Path)
            {
                case "/api/foodinfo/insertfoodinfo": rep.Text = InTx(() => Ok(SaveFood(BodyObject(r), s), "product saved")); return true;
                case "/api/foodinfo/insertfoodinfolist":
                    rep.Text = InTx(() =>
                    {
                        var list = JArray.Parse(string.IsNullOrWhiteSpace(r.Body) ? "[]" : r.Body).OfType<JObject>().ToList();
                        if (list.Count == 0) throw new Refusal(400, "no products");
                        foreach (var f in list) SaveFood(f, s);
                        return Ok(true, list.Count + " product(s) saved");
                    }, fail: f => Api(false, f.Code, f.Message, false));   // the till reads entity as a bool
                    return true;
                case "/api/catdefine/addcatdefine": rep.Text = InTx(() => AddCatDefine(BodyObject(r), s)); return true;
                case "/api/foodinfo/getfoodstockbysearch": rep.Text = GetFoodStockBySearch(r, s); return true;
                case "/api/v2/foodinfo/getfoodinfopackage":
                    {
                        long.TryParse(r.Query["packageId"] ?? r.Query["lastId"], out long last);
                        int.TryParse(r.Query["pageSize"], out int size);
                        DateTime? since = DateTime.TryParse(r.Query["ModifyDate"] ?? "", out var md) ? md : (DateTime?)null;
                        var page = TablePage(r.Query["tableName"] ?? "tbl_foodinfo", s, last, size, null, since)
                            ?? new JObject { ["Id"] = last, ["LastId"] = last, ["Count"] = 0, ["Data"] = new JArray() };
                        page["data"] = page["Data"];   // the till reads entity["data"] (case-sensitive) before deserialising
                        page.Remove("Data");
                        rep.Text = Ok(page);
                        return true;
                    }
                case "/storeparaset/savescinfo": rep.Text = InTx(() => SaveScInfo(r, s)); return true;
                case "/user/getmsyproductid":
                    {
                        string code = (r.Query["productId"] ?? "").Trim();
                        var p = _db.Rows("select Barcode as Id, Name, SpellName, Price, Brand, ImageUrl from srv_productlib where Barcode=@c", "@c", code).FirstOrDefault()
                            ?? _db.Rows("select foodno as Id, foodname as Name, spellName as SpellName, salePrice1 as Price from tbl_foodinfo where TAccount=@a and foodno=@c order by TId limit 1", "@a", s.TAccount, "@c", code).FirstOrDefault();
                        rep.Text = p == null ? Api244(false, "product " + code + " not found", "") : Api244(true, "", p);
                        return true;
                    }
                case "/foodinfo/get_pluinfo":
                    {
                        string wh = string.IsNullOrEmpty(r.Query["WareHouseID"]) ? s.WareHouseID : r.Query["WareHouseID"];
                        var p = _db.Rows("select f.*, ifnull(st.stockQty,0) as stockQty from tbl_foodinfo f left join tbl_stock st on st.TAccount=f.TAccount and st.pluno=f.foodno and st.WarehouseID=@w" +
                            " where f.TAccount=@a and f.foodno=@c and (ifnull(f.WarehouseID,'')='' or f.WarehouseID=@w) order by f.TId limit 1", "@a", s.TAccount, "@c", r.Query["PluNo"] ?? "", "@w", wh).FirstOrDefault();
                        rep.Text = p == null ? Api244(false, "product " + r.Query["PluNo"] + " not found", "") : Api244(true, "", p);
                        return true;
                    }
            }
            return false;
        }

        private static void Drop(JObject o, params string[] names)
        {
            foreach (var n in names) o.Remove(o.Properties().FirstOrDefault(x => x.Name.Equals(n, StringComparison.OrdinalIgnoreCase))?.Name ?? "");
        }

        /// <summary>
        /// InsertFoodInfo: adds or updates the account's product of that foodno (category must exist), and sets its stock at the warehouse
        /// when stockQty is sent (a new product gets a stock row of 0). Returns {foodInfoTid, stockTid}.
        /// </summary>
        private static JObject SaveFood(JObject f, Sess s)
        {
            string foodno = S(f, "foodno").Trim();
            if (foodno == "" || S(f, "foodname").Trim() == "") throw new Refusal(400, "foodno and foodname are required");
            if (S(f, "catno") != "" && Convert.ToInt64(_db.Scalar("select count(*) from tbl_catdefine where TAccount=@a and catid=@c", "@a", s.TAccount, "@c", S(f, "catno"))) == 0)
                throw new Refusal(404, "category " + S(f, "catno") + " not found");
            var qty = f.GetValue("stockQty", StringComparison.OrdinalIgnoreCase);
            Drop(f, "TId", "TId_local", "stockQty", "supname", "catName", "unitname", "fn", "sn");
            string wh = S(f, "WarehouseID") == "" ? s.WareHouseID : S(f, "WarehouseID");
            Set(f, "TAccount", s.TAccount);
            Set(f, "WarehouseID", wh);
            Set(f, "ModifyDate", Now());
            bool isNew = Convert.ToInt64(_db.Scalar("select count(*) from tbl_foodinfo where TAccount=@a and foodno=@f", "@a", s.TAccount, "@f", foodno)) == 0;
            if (isNew) Set(f, "CreateDate", Now());
            _db.Upsert("tbl_foodinfo", f, new[] { "TAccount", "foodno" }, true, "TId");
            var stock = new JObject { ["TAccount"] = s.TAccount, ["WarehouseID"] = wh, ["pluno"] = foodno };
            bool hasStock = Convert.ToInt64(_db.Scalar("select count(*) from tbl_stock where TAccount=@a and WarehouseID=@w and pluno=@p", "@a", s.TAccount, "@w", wh, "@p", foodno)) > 0;
            if (qty != null && qty.Type != JTokenType.Null) stock["stockQty"] = qty;
            else if (!hasStock) stock["stockQty"] = 0;
            _db.Upsert("tbl_stock", stock, new[] { "TAccount", "WarehouseID", "pluno" }, true, "TId");
            return new JObject
            {
                ["foodInfoTid"] = Convert.ToInt64(_db.Scalar("select TId from tbl_foodinfo where TAccount=@a and foodno=@f", "@a", s.TAccount, "@f", foodno)),
                ["stockTid"] = Convert.ToInt64(_db.Scalar("select TId from tbl_stock where TAccount=@a and WarehouseID=@w and pluno=@p", "@a", s.TAccount, "@w", wh, "@p", foodno))
            };
        }

        // POST /api/CatDefine/AddCatDefine {CatdefineModel}: adds a category, or updates the one of that TId (or catid). entity = its TId.
        private static string AddCatDefine(JObject c, Sess s)
        {
            string catid = S(c, "catid").Trim(), pcat = S(c, "pcatid").Trim();
            if (catid == "" || S(c, "catName").Trim() == "") throw new Refusal(400, "catid and catName are required");
            if (pcat != "" && Convert.ToInt64(_db.Scalar("select count(*) from tbl_catdefine where TAccount=@a and catid=@c", "@a", s.TAccount, "@c", pcat)) == 0)
                throw new Refusal(404, "parent category " + pcat + " not found");
            long tid = (long)D(c, "TId");
            bool byTid = tid > 0 && Convert.ToInt64(_db.Scalar("select count(*) from tbl_catdefine where TAccount=@a and TId=@t", "@a", s.TAccount, "@t", tid)) > 0;
            if (Convert.ToInt64(_db.Scalar("select count(*) from tbl_catdefine where TAccount=@a and catid=@c and TId<>@t", "@a", s.TAccount, "@c", catid, "@t", byTid ? tid : 0)) > 0 && byTid)
                throw new Refusal(409, "category " + catid + " exists");
            Drop(c, "TId_local");
            if (!byTid) Drop(c, "TId");
            Set(c, "TAccount", s.TAccount);
            Set(c, "ModifyDate", Now());
            _db.Upsert("tbl_catdefine", c, byTid ? new[] { "TAccount", "TId" } : new[] { "TAccount", "catid" }, true, "TId");
            return Ok(Convert.ToInt64(_db.Scalar("select TId from tbl_catdefine where TAccount=@a and catid=@c", "@a", s.TAccount, "@c", catid)), "category saved");
        }

        // GET /api/FoodInfo/GetFoodStockBySearch?pageSize=..&pageIndex=..&WarId=..&search=..: the account's products matching code, item number,
        // name or spell, with their stock at that warehouse.
        private static string GetFoodStockBySearch(Req r, Sess s)
        {
            int.TryParse(r.Query["pageSize"], out int size);
            int.TryParse(r.Query["pageIndex"], out int page);
            if (size < 1) size = 20;
            if (page < 1) page = 1;
            string wh = string.IsNullOrEmpty(r.Query["WarId"]) ? s.WareHouseID : r.Query["WarId"];
            string q = (r.Query["search"] ?? "").Trim();
            return Ok(new JArray(_db.Rows("select f.*, ifnull(st.stockQty,0) as stockQty, u.unitname as unitName, w.WareHouseName as warehouseName from tbl_foodinfo f" +
                " left join tbl_stock st on st.TAccount=f.TAccount and st.pluno=f.foodno and st.WarehouseID=@w" +
                " left join tbl_unit u on u.TAccount=f.TAccount and u.unitno=f.unitno" +
                " left join tbl_warehouse w on w.TAccount=f.TAccount and w.WareHouseID=@w" +
                " where f.TAccount=@a and (@q='' or f.foodno like @l or f.itemno like @l or f.foodname like @l or f.spellName like @l)" +
                " order by f.TId limit @n offset @o",
                "@a", s.TAccount, "@w", wh, "@q", q, "@l", "%" + q + "%", "@n", size, "@o", (page - 1) * size)));
        }

        // POST StoreParaSet/SaveSCinfo (ApiHost244) [{PName, PValue}, ..]: the first entry sltZhuZhi names the warehouse; the rest are
        // saved as that warehouse's ts_scInfo settings.
        private static string SaveScInfo(Req r, Sess s)
        {
            var list = JArray.Parse(string.IsNullOrWhiteSpace(r.Body) ? "[]" : r.Body).OfType<JObject>().ToList();
            string wh = list.Where(x => S(x, "PName") == "sltZhuZhi").Select(x => S(x, "PValue")).FirstOrDefault() ?? s.WareHouseID;
            if (Convert.ToInt64(_db.Scalar("select count(*) from tbl_warehouse where TAccount=@a and WareHouseID=@w", "@a", s.TAccount, "@w", wh)) == 0)
                return Api244(false, "warehouse " + wh + " not found", null);
            int n = 0;
            foreach (var x in list.Where(x => S(x, "PName") != "" && S(x, "PName") != "sltZhuZhi"))
            {
                _db.Upsert("ts_scInfo", new JObject { ["TAccount"] = s.TAccount, ["warehouseId"] = wh, ["PName"] = S(x, "PName"), ["PValue"] = S(x, "PValue") },
                    new[] { "TAccount", "warehouseId", "PName" }, true, "TId");
                n++;
            }
            return Api244(true, n + " setting(s) saved", n);
        }
    }
}
