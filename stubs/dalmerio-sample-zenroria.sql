-- Stands in for the calling program's restaurant (ZENRORIA) SQLite database that DalmeRio reads: sqlite3 zenroria.db < dalmerio-sample-zenroria.sql
CREATE TABLE tbl_warehouse (WareHouseID TEXT, WareHouseName TEXT, WareHouseTel TEXT, WareHouseAddr TEXT);
INSERT INTO tbl_warehouse VALUES ('001', 'Demo Cafe 示例餐厅', '0755-0000000', 'Demo Road 2');
CREATE TABLE tbl_foodscat (scatno TEXT, scatname TEXT, bcatno TEXT);
INSERT INTO tbl_foodscat VALUES ('1', '饮品', ''), ('101', '咖啡', '1'), ('2', '甜点', '');
CREATE TABLE tbl_unit (unitno TEXT, unitname TEXT);
INSERT INTO tbl_unit VALUES ('01', '杯'), ('02', '份');
CREATE TABLE tbl_supplier (supcustno TEXT, supcustFlag TEXT, supcustname TEXT);
INSERT INTO tbl_supplier VALUES ('S01', 'S', 'Demo Bakery 示例供应商');
CREATE TABLE tbl_foodinfo (foodno TEXT, itemno TEXT, foodname TEXT, foodsubName TEXT, spellName TEXT, catno TEXT, unitno TEXT, supno TEXT,
  salePrice1 NUMERIC, salePrice2 NUMERIC, salePrice3 NUMERIC, MemberPrice NUMERIC, batchPrice NUMERIC, costPrice NUMERIC,
  itemsize TEXT, productArea TEXT, Grade TEXT, CanSellDay NUMERIC, DisableFlag TEXT);
INSERT INTO tbl_foodinfo VALUES
  ('2001', '2001', 'Latte 拿铁', 'Latte', 'NT', '101', '01', 'S01', 18, 17, 16, 15, 14, 6, '350ml', 'Local', 'A', 1, '0'),
  ('2002', '2002', 'Cheesecake 芝士蛋糕', 'Cake', 'ZSDG', '2', '02', 'S01', 22, 21, 20, 19, 18, 9, '1 slice', 'Local', 'A', 2, '0');
