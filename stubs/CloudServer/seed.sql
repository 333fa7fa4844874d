-- Stands in for the vendor's cloud back-end: seed data for the local replacement (tests and tries).
-- Apply with: mono CloudServer.exe --port 18080 --db store.sqlite --seed seed.sql   (re-applying resets these rows)
-- Data tables carry the till's table names and the columns it reads; the server serves whatever columns a table has.
-- Account 10001, warehouse 001, POS 001.
-- Users (UserPass = upper-case MD5 of tAccount + lower(UserID) + plain, the form the till keeps and sends):
--   1001 / 123456  admin (POS group 01)      1002 / 1234  cashier (POS group 02)

CREATE TABLE IF NOT EXISTS srv_account (TAccount INTEGER PRIMARY KEY, StoreName TEXT, ProductName TEXT, AccountState TEXT);
INSERT OR REPLACE INTO srv_account VALUES (10001, 'Demo Shop', 'Supermarket', '1');

CREATE TABLE IF NOT EXISTS tbl_warehouse (TId INTEGER PRIMARY KEY, TAccount INTEGER, WareHouseID TEXT, menuNo TEXT, WareHouseName TEXT,
  WareHouseMan TEXT, WareHouseAddr TEXT, WareHouseTel TEXT, WarehouseType TEXT, WareType TEXT, StartDate TEXT, EndDate TEXT, RegState TEXT);
INSERT OR REPLACE INTO tbl_warehouse VALUES (1, 10001, '001', '10000', 'Demo Shop', 'Manager', 'Demo Road 1', '0755-0000000', '1', '', '2026-01-01 00:00:00', '2030-12-31 00:00:00', '1');

CREATE TABLE IF NOT EXISTS tbl_users (TId INTEGER PRIMARY KEY, TAccount INTEGER, UserID TEXT, UserName TEXT, WareHouseID TEXT, ScGroupID TEXT,
  PosGroupID TEXT, UserPass TEXT, UserStatus TEXT, UserDuty TEXT, ComeDate TEXT);
INSERT OR REPLACE INTO tbl_users VALUES
  (1, 10001, '1001', 'Admin', '001', '01', '01', '981C2740697E53A2C51F05D2DC1159C5', '1', 'admin', '2026-01-01 00:00:00'),
  (2, 10001, '1002', 'Cashier', '001', '02', '02', 'AB267E9E5B4368BADE77181897387584', '1', 'cashier', '2026-01-01 00:00:00');

CREATE TABLE IF NOT EXISTS ts_groups (TId INTEGER PRIMARY KEY, TAccount INTEGER, GroupID TEXT, GroupType TEXT, GroupName TEXT, CostAuth TEXT,
  PosDiscAmt NUMERIC, PosSpDiscAmt NUMERIC, PromotFlag TEXT, ServiceFlag TEXT, GrpTcStyle TEXT, ScGrpAuth TEXT);
INSERT OR REPLACE INTO ts_groups VALUES
  (1, 10001, '01', 'POS', 'Administrators', 'Y', 100, 100, 'Y', 'Y', '', ''),
  (2, 10001, '02', 'POS', 'Cashiers', 'N', 0, 0, 'N', 'N', '', '');

CREATE TABLE IF NOT EXISTS tbl_catdefine (TId INTEGER PRIMARY KEY, TAccount INTEGER, catid TEXT, catName TEXT, pcatid TEXT, Remark TEXT, fIndex INTEGER, YSWarehouseNo TEXT);
INSERT OR REPLACE INTO tbl_catdefine VALUES
  (1, 10001, '01', 'Food', '', '', 1, ''),
  (2, 10001, '0101', 'Drinks', '01', '', 2, ''),
  (3, 10001, '02', 'Household', '', '', 3, '');

CREATE TABLE IF NOT EXISTS tbl_unit (TId INTEGER PRIMARY KEY, TAccount INTEGER, unitno TEXT, unitname TEXT, Remark TEXT);
INSERT OR REPLACE INTO tbl_unit VALUES (1, 10001, '01', 'bottle', ''), (2, 10001, '02', 'pack', ''), (3, 10001, '03', 'kg', '');

CREATE TABLE IF NOT EXISTS tbl_supplier (TId INTEGER PRIMARY KEY, TAccount INTEGER, supcustno TEXT, supcustFlag TEXT, supcustname TEXT);
INSERT OR REPLACE INTO tbl_supplier VALUES (1, 10001, 'S01', 'S', 'Demo Supplier');

-- Five products: with pageSize=2 GetDowTable answers three pages.
CREATE TABLE IF NOT EXISTS tbl_foodinfo (TId INTEGER PRIMARY KEY, TAccount INTEGER, WarehouseID TEXT, YSWarehouseNo TEXT, foodno TEXT, itemno TEXT,
  foodname TEXT, spellName TEXT, catno TEXT, unitno TEXT, supno TEXT, costPrice NUMERIC, salePrice1 NUMERIC, MemberPrice NUMERIC,
  DisableFlag TEXT, discFlag TEXT, currpriceFlag TEXT, foodType TEXT, itemsize TEXT, ModifyDate TEXT);
INSERT OR REPLACE INTO tbl_foodinfo VALUES
  (1, 10001, '001', '', '6901234567892', '1001', 'Cola 330ml', 'KL', '0101', '01', 'S01', 2.0, 3.5, 3.2, '0', 'Y', 'N', '0', '330ml', '2026-01-01 00:00:00'),
  (2, 10001, '001', '', '6901234567908', '1002', 'Orange juice 1L', 'GZ', '0101', '01', 'S01', 5.0, 8.8, 8.5, '0', 'Y', 'N', '0', '1L', '2026-01-01 00:00:00'),
  (3, 10001, '001', '', '6909876543210', '1003', 'Tissue 10x100', 'ZJ', '02', '02', 'S01', 8.0, 12.8, 11.8, '0', 'Y', 'N', '0', '10x100', '2026-01-01 00:00:00'),
  (4, 10001, '001', '', '6909876543227', '1004', 'Soap', 'XZ', '02', '02', 'S01', 2.5, 4.5, 4.0, '0', 'N', 'N', '0', '100g', '2026-01-01 00:00:00'),
  (5, 10001, '001', '', '2000001', '1005', 'Apples (by weight)', 'PG', '01', '03', 'S01', 6.0, 9.9, 9.5, '0', 'Y', 'Y', '0', 'kg', '2026-01-01 00:00:00');

CREATE TABLE IF NOT EXISTS tbl_stock (TId INTEGER PRIMARY KEY, TAccount INTEGER, WarehouseID TEXT, pluno TEXT, stockQty NUMERIC, stockPrice NUMERIC);
INSERT OR REPLACE INTO tbl_stock VALUES
  (1, 10001, '001', '6901234567892', 120, 2.0), (2, 10001, '001', '6901234567908', 40, 5.0), (3, 10001, '001', '6909876543210', 60, 8.0),
  (4, 10001, '001', '6909876543227', 80, 2.5), (5, 10001, '001', '2000001', 25.5, 6.0);

CREATE TABLE IF NOT EXISTS tbl_payment (TId INTEGER PRIMARY KEY, TAccount INTEGER, payno TEXT, payname TEXT, payStatus TEXT, FlagGroup TEXT, NetPay TEXT,
  fLQAmt NUMERIC, ScoreRate NUMERIC, PDiscRate NUMERIC, Remark TEXT);
INSERT OR REPLACE INTO tbl_payment VALUES
  (1, 10001, '0', 'Cash', 'Y', '', '0', 0, 1, 1, ''),
  (2, 10001, '1', 'Bank card', 'Y', '', '0', 0, 1, 1, ''),
  (3, 10001, '2', 'Member card', 'Y', '', '0', 0, 1, 1, '');

CREATE TABLE IF NOT EXISTS pos_mbtype (TId INTEGER PRIMARY KEY, TAccount INTEGER, WarehouseID TEXT, TypeID TEXT, TypeName TEXT, Discount NUMERIC, ScoreFlag TEXT, ScoreUnit NUMERIC);
INSERT OR REPLACE INTO pos_mbtype VALUES (1, 10001, '', '01', 'Regular member', 1, 'Y', 1);

-- POS settings of POS 001 (GetDowTable&pos=001 serves these).
CREATE TABLE IF NOT EXISTS ts_posinfo (TId INTEGER PRIMARY KEY, TAccount INTEGER, warehouseId TEXT, posno TEXT, paraBcat TEXT, paraScat TEXT,
  paraSys INTEGER, paraIndex INTEGER, paraName TEXT, paraNameCn TEXT, paraValue TEXT, DataType TEXT, ValueNames TEXT, ValueKeys TEXT, EditFlag INTEGER, Remark TEXT);
INSERT OR REPLACE INTO ts_posinfo VALUES
  (1, 10001, '001', '001', 'POS', 'Print', 0, 1, 'PrinterType', 'Printer type', '0', 'S', '', '', 0, ''),
  (2, 10001, '001', '001', 'POS', 'Print', 0, 2, 'PrinterPort', 'Printer port', 'LPT1', 'S', '', '', 0, ''),
  (3, 10001, '001', '001', 'POS', 'Device', 0, 3, 'CashDrawerType', 'Cash drawer', '0', 'S', '', '', 0, ''),
  (4, 10001, '001', '001', 'POS', 'Sale', 0, 4, 'RoundOption', 'Rounding', '0', 'S', '', '', 0, ''),
  (5, 10001, '001', '001', 'POS', 'Sale', 0, 5, 'trainningStatus', 'Training mode', '0', 'S', '', '', 0, '');

-- The till replaces ts_sysinfo only when the first row's TId differs from the page's LastId, so keep at least two rows.
CREATE TABLE IF NOT EXISTS ts_sysinfo (TId INTEGER PRIMARY KEY, TAccount INTEGER, PName TEXT, PValue TEXT, Remark TEXT);
INSERT OR REPLACE INTO ts_sysinfo VALUES (1, 10001, 'StoreName', 'Demo Shop', ''), (2, 10001, 'Currency', 'CNY', '');

CREATE TABLE IF NOT EXISTS ts_scInfo (TId INTEGER PRIMARY KEY, TAccount INTEGER, warehouseId TEXT, PName TEXT, PValue TEXT, Remark TEXT);
INSERT OR REPLACE INTO ts_scInfo VALUES (1, 10001, '001', 'ScoreRate', '1', '');
