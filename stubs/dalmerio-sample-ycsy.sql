-- Stands in for the calling program's supermarket (YCSY) SQLite database that DalmeRio reads: sqlite3 ycsy.db < dalmerio-sample-ycsy.sql
CREATE TABLE tbl_warehouse (WareHouseID TEXT, WareHouseName TEXT, WareHouseTel TEXT, WareHouseAddr TEXT);
INSERT INTO tbl_warehouse VALUES ('001', 'Demo Shop 示例门店', '0755-0000000', 'Demo Road 1');
CREATE TABLE tbl_catdefine (catid TEXT, catName TEXT, pcatid TEXT, Remark TEXT, fIndex INTEGER);
INSERT INTO tbl_catdefine VALUES ('01', '食品', '', '', 1), ('0101', '饮料', '01', '', 2), ('02', '日用品', '', '', 3);
CREATE TABLE tbl_unit (unitno TEXT, unitname TEXT);
INSERT INTO tbl_unit VALUES ('01', '瓶'), ('02', '包');
CREATE TABLE tbl_supplier (supcustno TEXT, supcustFlag TEXT, supcustname TEXT);
INSERT INTO tbl_supplier VALUES ('S01', 'S', 'Demo Supplier 示例厂商');
CREATE TABLE tbl_foodinfo (foodno TEXT, itemno TEXT, foodname TEXT, foodsubName TEXT, spellName TEXT, catno TEXT, unitno TEXT, supno TEXT,
  salePrice1 NUMERIC, salePrice2 NUMERIC, salePrice3 NUMERIC, MemberPrice NUMERIC, batchPrice NUMERIC, costPrice NUMERIC,
  itemsize TEXT, productArea TEXT, Grade TEXT, CanSellDay NUMERIC, DisableFlag TEXT);
INSERT INTO tbl_foodinfo VALUES
  ('6901234567892', '1001', 'Cola 可乐', 'Cola', 'KL', '0101', '01', 'S01', 3.5, 3.4, 3.3, 3.2, 3.0, 2.0, '330ml', 'Shenzhen', 'A', 365, '0'),
  ('6909876543210', '1002', 'Tissue 纸巾', 'Tissue', 'ZJ', '02', '02', 'S01', 12.8, 12.5, 12.0, 11.8, 11.0, 8.0, '10x100', 'Guangzhou', 'A', 730, '0');
