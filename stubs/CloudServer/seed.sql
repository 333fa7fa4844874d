-- Stands in for the vendor's cloud back-end: seed data for the local replacement (tests and tries).
-- Apply with: mono CloudServer.exe --port 18080 --db store.sqlite --seed seed.sql   (re-applying resets these rows)
-- Data tables carry the till's table names and the columns it reads; the server serves whatever columns a table has.
-- Account 10001, warehouse 001, POS 001.
-- Users (UserPass = upper-case MD5 of tAccount + lower(UserID) + plain, the form the till keeps and sends):
--   1001 / 123456  admin (POS group 01)      1002 / 1234  cashier (POS group 02)
-- Members M0001 Alice (card C0001, 100.00, 50 points) and M0002 Bob (card C0002, on-account limit 500); sub-card order SC0001;
-- coupons CP0001/CP0002; take-out securityId SEC10001 with orders E1001, M2001, Y3001; group-buy codes DY0001, MT0001.
-- A store made before pos_mbtype gained its columns needs to be made afresh.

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
  PosDiscAmt NUMERIC, PosSpDiscAmt NUMERIC, PromotFlag TEXT, ServiceFlag TEXT, GrpTcStyle TEXT, ScGrpAuth TEXT, PosGrpAuth TEXT);
-- PosGrpAuth: one Y/N per till menu right (the page's index, from 1); cashiers lack right 1.
INSERT OR REPLACE INTO ts_groups VALUES
  (1, 10001, '01', 'POS', 'Administrators', 'Y', 100, 100, 'Y', 'Y', '', '', 'YYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYY'),
  (2, 10001, '02', 'POS', 'Cashiers', 'N', 0, 0, 'N', 'N', '', '', 'NYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYYY');

CREATE TABLE IF NOT EXISTS tbl_catdefine (TId INTEGER PRIMARY KEY, TAccount INTEGER, catid TEXT, catName TEXT, pcatid TEXT, Remark TEXT, fIndex INTEGER, YSWarehouseNo TEXT);
INSERT OR REPLACE INTO tbl_catdefine VALUES
  (1, 10001, '01', 'Food', '', '', 1, ''),
  (2, 10001, '0101', 'Drinks', '01', '', 2, ''),
  (3, 10001, '02', 'Household', '', '', 3, '');

CREATE TABLE IF NOT EXISTS tbl_unit (TId INTEGER PRIMARY KEY, TAccount INTEGER, unitno TEXT, unitname TEXT, Remark TEXT);
INSERT OR REPLACE INTO tbl_unit VALUES (1, 10001, '01', 'bottle', ''), (2, 10001, '02', 'pack', ''), (3, 10001, '03', 'kg', '');

CREATE TABLE IF NOT EXISTS tbl_supplier (TId INTEGER PRIMARY KEY, TAccount INTEGER, supcustno TEXT, supcustFlag TEXT, supcustname TEXT);
INSERT OR REPLACE INTO tbl_supplier VALUES (1, 10001, 'S01', 'S', 'Demo Supplier');

-- Five products: with pageSize=2 GetDowTable answers three pages. Tissue has a second price tier, Soap a second and a third (ts_posinfo DefaultSalePrice).
CREATE TABLE IF NOT EXISTS tbl_foodinfo (TId INTEGER PRIMARY KEY, TAccount INTEGER, WarehouseID TEXT, YSWarehouseNo TEXT, foodno TEXT, itemno TEXT,
  foodname TEXT, spellName TEXT, catno TEXT, unitno TEXT, supno TEXT, costPrice NUMERIC, salePrice1 NUMERIC, MemberPrice NUMERIC,
  DisableFlag TEXT, discFlag TEXT, currpriceFlag TEXT, foodType TEXT, itemsize TEXT, ModifyDate TEXT, salePrice2 NUMERIC, salePrice3 NUMERIC);
INSERT OR REPLACE INTO tbl_foodinfo VALUES
  (1, 10001, '001', '', '6901234567892', '1001', 'Cola 330ml', 'KL', '0101', '01', 'S01', 2.0, 3.5, 3.2, 'N', 'Y', 'N', '0', '330ml', '2026-01-01 00:00:00', NULL, NULL),
  (2, 10001, '001', '', '6901234567908', '1002', 'Orange juice 1L', 'GZ', '0101', '01', 'S01', 5.0, 8.8, 8.5, 'N', 'Y', 'N', '0', '1L', '2026-01-01 00:00:00', NULL, NULL),
  (3, 10001, '001', '', '6909876543210', '1003', 'Tissue 10x100', 'ZJ', '02', '02', 'S01', 8.0, 12.8, 11.8, 'N', 'Y', 'N', '0', '10x100', '2026-01-01 00:00:00', 11.5, NULL),
  (4, 10001, '001', '', '6909876543227', '1004', 'Soap', 'XZ', '02', '02', 'S01', 2.5, 4.5, 4.0, 'N', 'N', 'N', '0', '100g', '2026-01-01 00:00:00', 4.3, 4.1),
  (5, 10001, '001', '', '2000001', '1005', 'Apples (by weight)', 'PG', '01', '03', 'S01', 6.0, 9.9, 9.5, 'N', 'Y', 'Y', '0', 'kg', '2026-01-01 00:00:00', NULL, NULL);

CREATE TABLE IF NOT EXISTS tbl_stock (TId INTEGER PRIMARY KEY, TAccount INTEGER, WarehouseID TEXT, pluno TEXT, stockQty NUMERIC, stockPrice NUMERIC);
INSERT OR REPLACE INTO tbl_stock VALUES
  (1, 10001, '001', '6901234567892', 120, 2.0), (2, 10001, '001', '6901234567908', 40, 5.0), (3, 10001, '001', '6909876543210', 60, 8.0),
  (4, 10001, '001', '6909876543227', 80, 2.5), (5, 10001, '001', '2000001', 25.5, 6.0);

-- Promotions (type P, special price) on Tissue 6909876543210: 9.90 runs now; 5.00 ended in 2020; 1.00 runs only at 00:00:00.
CREATE TABLE IF NOT EXISTS pm_spPrice (TId INTEGER PRIMARY KEY, TAccount INTEGER, WarehouseID TEXT, productno TEXT, pmSheetNo TEXT, spType TEXT,
  oldPrice NUMERIC, spPrice NUMERIC, startDate TEXT, endDate TEXT, startTime TEXT, endTime TEXT, weekStr TEXT);
INSERT OR REPLACE INTO pm_spPrice VALUES
  (1, 10001, '001', '6909876543210', 'PM001', 'P', 12.8, 9.9, '2000-01-01 00:00:00', '2099-12-31 00:00:00', '00:00:00', '23:59:59', '1111111'),
  (2, 10001, '001', '6909876543210', 'PM002', 'P', 12.8, 5.0, '2020-01-01 00:00:00', '2020-12-31 00:00:00', '00:00:00', '23:59:59', '1111111'),
  (3, 10001, '001', '6909876543210', 'PM003', 'P', 12.8, 1.0, '2000-01-01 00:00:00', '2099-12-31 00:00:00', '00:00:00', '00:00:00', '1111111');

CREATE TABLE IF NOT EXISTS tbl_payment (TId INTEGER PRIMARY KEY, TAccount INTEGER, payno TEXT, payname TEXT, payStatus TEXT, FlagGroup TEXT, NetPay TEXT,
  fLQAmt NUMERIC, ScoreRate NUMERIC, PDiscRate NUMERIC, Remark TEXT);
INSERT OR REPLACE INTO tbl_payment VALUES
  (1, 10001, '0', 'Cash', 'Y', 'NNNNNNNNNNNN', '0', 0, 1, 1, ''),
  (2, 10001, '1', 'Bank card', 'Y', 'NNNNNNNNNNNN', '0', 0, 1, 1, ''),
  (3, 10001, '2', 'Member card', 'Y', 'NNNNNNNNNNNN', '0', 0, 1, 1, '');
-- The sale pages' payments: A cash, B/C the WeChat/Alipay barcode wallets, D the member stored-value card (FlagGroup's 9th and 11th flags: points, drawer).
INSERT OR REPLACE INTO tbl_payment VALUES
  (4, 10001, 'A', 'Cash', 'Y', 'NNNNNNNNNNNN', '', 0, 1, 1, ''),
  (5, 10001, 'B', 'WeChat', 'Y', 'NNNNNNNNNNNN', 'WxBarcode', 0, 1, 1, ''),
  (6, 10001, 'C', 'Alipay', 'Y', 'NNNNNNNNNNNN', 'AliBarcode', 0, 1, 1, ''),
  (7, 10001, 'D', 'Stored value', 'Y', 'NNNNNNNNNNNN', '', 0, 1, 1, '');


-- POS settings of POS 001 (GetDowTable&pos=001 serves these).
CREATE TABLE IF NOT EXISTS ts_posinfo (TId INTEGER PRIMARY KEY, TAccount INTEGER, warehouseId TEXT, posno TEXT, paraBcat TEXT, paraScat TEXT,
  paraSys INTEGER, paraIndex INTEGER, paraName TEXT, paraNameCn TEXT, paraValue TEXT, DataType TEXT, ValueNames TEXT, ValueKeys TEXT, EditFlag INTEGER, Remark TEXT);
INSERT OR REPLACE INTO ts_posinfo VALUES
  (1, 10001, '001', '001', 'POS', 'Print', 0, 1, 'PrinterType', 'Printer type', '0', 'S', '', '', 0, ''),
  (2, 10001, '001', '001', 'POS', 'Print', 0, 2, 'PrinterPort', 'Printer port', 'LPT1', 'S', '', '', 0, ''),
  (3, 10001, '001', '001', 'POS', 'Device', 0, 3, 'CashDrawerType', 'Cash drawer', '0', 'S', '', '', 0, ''),
  (4, 10001, '001', '001', 'POS', 'Sale', 0, 4, 'RoundOption', 'Rounding', '0', 'S', '', '', 0, ''),
  (5, 10001, '001', '001', 'POS', 'Sale', 0, 5, 'trainningStatus', 'Training mode', '0', 'S', '', '', 0, ''),
  (6, 10001, '001', '001', 'POS', 'AI', 0, 6, 'AiBalZeroMargin', 'AI zero margin', '0', 'I', '', '', 0, ''),
  (7, 10001, '001', '001', 'POS', 'AI', 0, 7, 'AiPredictDelay', 'AI predict delay', '0', 'I', '', '', 0, ''),
  (8, 10001, '001', '001', 'POS', 'AI', 0, 8, 'AiThreshold', 'AI threshold', '0', 'I', '', '', 0, ''),
  (9, 10001, '001', '001', 'POS', 'Print', 0, 9, 'PrintBillAfterEndTran', 'Print bill after sale', 'Y', 'S', '', '', 0, ''),
  (10, 10001, '001', '001', 'POS', 'Print', 0, 10, 'PosBillName', 'Receipt template', 'PosBill', 'S', '', '', 0, '');

-- Shift, device, print, customer-screen, shortcut-key and sale settings the settings pages save (ShowShiftReport .. UniqueSameItem).
INSERT OR REPLACE INTO ts_posinfo VALUES
  (140, 10001, '001', '001', 'POS', 'Shift', 0, 140, 'ShowShiftReport', 'Show shift report', 'N', 'S', '', '', 0, ''),
  (141, 10001, '001', '001', 'POS', 'Device', 0, 141, 'DisComRate', 'Pole display baud rate', '9600', 'S', '', '', 0, ''),
  (142, 10001, '001', '001', 'POS', 'Print', 0, 142, 'WindowsPrinterName', 'Driver printer', '', 'S', '', '', 0, ''),
  (143, 10001, '001', '001', 'POS', 'Print', 0, 143, 'BillTitle', 'Receipt title', 'Demo Shop', 'S', '', '', 0, ''),
  (144, 10001, '001', '001', 'POS', 'Screen', 0, 144, 'DMonitorMode', 'Customer screen mode', '0', 'S', '', '', 0, ''),
  (145, 10001, '001', '001', 'POS', 'Screen', 0, 145, 'DMonitorTime', 'Customer screen interval', '3000', 'S', '', '', 0, ''),
  (146, 10001, '001', '001', 'POS', 'Screen', 0, 146, 'DMonitorText', 'Customer screen text', 'Welcome', 'S', '', '', 0, ''),
  (147, 10001, '001', '001', 'POS', 'Key', 0, 147, 'PosKeyCode_Pay', 'Pay', 'F10', 'S', '', '', 0, ''),
  (148, 10001, '001', '001', 'POS', 'Key', 0, 148, 'PosKeyCode_Pay_ClPay', 'Clear payment', 'F11', 'S', '', '', 0, ''),
  (149, 10001, '001', '001', 'POS', 'Sale', 0, 149, 'UniqueSameItem', 'Merge same items', 'N', 'S', '', '', 0, '');

-- Every other parameter the till's settings read and save, with the defaults its view model (003 vo.cs) gives: a save only updates existing rows.
INSERT OR REPLACE INTO ts_posinfo VALUES
  (150, 10001, '001', '001', 'POS', 'Sale', 0, 150, 'RoundOptionExt', 'Rounding extension', '', 'S', '', '', 0, ''),
  (151, 10001, '001', '001', 'POS', 'Sale', 0, 151, 'NegStockCanNotSale', 'No sale below zero stock', '', 'S', '', '', 0, ''),
  (152, 10001, '001', '001', 'POS', 'Sale', 0, 152, 'DefaultSalePrice', 'Default sale price', '1', 'S', '', '', 0, ''),
  (153, 10001, '001', '001', 'POS', 'Sale', 0, 153, 'CalcSmallMoney', 'Small change', '', 'S', '', '', 0, ''),
  (154, 10001, '001', '001', 'POS', 'Sale', 0, 154, 'PosShowPluPic', 'Show product pictures', '', 'S', '', '', 0, ''),
  (155, 10001, '001', '001', 'POS', 'Sale', 0, 155, 'DiscAfterDisc', 'Discount after discount', '', 'S', '', '', 0, ''),
  (156, 10001, '001', '001', 'POS', 'Sale', 0, 156, 'RoundQty', 'Quantity decimals', '', 'S', '', '', 0, ''),
  (157, 10001, '001', '001', 'POS', 'Sale', 0, 157, 'RoundPrice', 'Price decimals', '', 'S', '', '', 0, ''),
  (158, 10001, '001', '001', 'POS', 'Shift', 0, 158, 'SysAccAutoShift', 'Auto shift at day end', '', 'S', '', '', 0, ''),
  (159, 10001, '001', '001', 'POS', 'Shift', 0, 159, 'ShiftGetRealRmb', 'Count cash at handover', '', 'S', '', '', 0, ''),
  (160, 10001, '001', '001', 'POS', 'Shift', 0, 160, 'PrintOpenShiftBill', 'Print opening bill', '', 'S', '', '', 0, ''),
  (161, 10001, '001', '001', 'POS', 'Print', 0, 161, 'PrinterPaperSize', 'Paper size', '', 'S', '', '', 0, ''),
  (162, 10001, '001', '001', 'POS', 'Print', 0, 162, 'PrinterPaperCustSize', 'Custom paper size', '', 'S', '', '', 0, ''),
  (163, 10001, '001', '001', 'POS', 'Print', 0, 163, 'PrtFontName', 'Font', '', 'S', '', '', 0, ''),
  (164, 10001, '001', '001', 'POS', 'Print', 0, 164, 'ComPrtRate', 'Serial printer baud rate', '', 'S', '', '', 0, ''),
  (165, 10001, '001', '001', 'POS', 'Print', 0, 165, 'PrinterPaperHeight', 'Paper height', '', 'S', '', '', 0, ''),
  (166, 10001, '001', '001', 'POS', 'Print', 0, 166, 'PrinterPaperCustHeight', 'Custom paper height', '', 'S', '', '', 0, ''),
  (167, 10001, '001', '001', 'POS', 'Print', 0, 167, 'PrtDrvFontSize', 'Driver font size', '', 'S', '', '', 0, ''),
  (168, 10001, '001', '001', 'POS', 'Print', 0, 168, 'NetPrinterIP', 'Network printer IP', '', 'S', '', '', 0, ''),
  (169, 10001, '001', '001', 'POS', 'Print', 0, 169, 'PrinterPortDelay', 'Port delay', '', 'S', '', '', 0, ''),
  (170, 10001, '001', '001', 'POS', 'Print', 0, 170, 'PrinterAutoCut', 'Auto cut', '', 'S', '', '', 0, ''),
  (171, 10001, '001', '001', 'POS', 'Print', 0, 171, 'PrtDrvBPortrait', 'Portrait', '', 'S', '', '', 0, ''),
  (172, 10001, '001', '001', 'POS', 'Print', 0, 172, 'BillFooter1', 'Receipt footer', '', 'S', '', '', 0, ''),
  (173, 10001, '001', '001', 'POS', 'Print', 0, 173, 'BillPrintCount', 'Receipt copies', '1', 'S', '', '', 0, ''),
  (174, 10001, '001', '001', 'POS', 'Print', 0, 174, 'MbBillPrintCount', 'Member receipt copies', '1', 'S', '', '', 0, ''),
  (175, 10001, '001', '001', 'POS', 'Print', 0, 175, 'FooterEnterCount', 'Footer blank lines', '', 'S', '', '', 0, ''),
  (176, 10001, '001', '001', 'POS', 'Print', 0, 176, 'HeaderEnterCount', 'Header blank lines', '', 'S', '', '', 0, ''),
  (177, 10001, '001', '001', 'POS', 'Print', 0, 177, 'PrintLogo', 'Print top logo', '', 'S', '', '', 0, ''),
  (178, 10001, '001', '001', 'POS', 'Print', 0, 178, 'PrintLogoPath', 'Top logo file', '', 'S', '', '', 0, ''),
  (179, 10001, '001', '001', 'POS', 'Print', 0, 179, 'PrintBtmLogo', 'Print bottom logo', '', 'S', '', '', 0, ''),
  (180, 10001, '001', '001', 'POS', 'Print', 0, 180, 'PrintBtmLogoPath', 'Bottom logo file', '', 'S', '', '', 0, ''),
  (181, 10001, '001', '001', 'POS', 'Print', 0, 181, 'PrintMultiItemSize', 'Print item sizes', 'N', 'S', '', '', 0, ''),
  (182, 10001, '001', '001', 'POS', 'Device', 0, 182, 'LineDisplayType', 'Pole display type', '', 'S', '', '', 0, ''),
  (183, 10001, '001', '001', 'POS', 'Device', 0, 183, 'LinePlaySound', 'Pole display sound', '', 'S', '', '', 0, ''),
  (184, 10001, '001', '001', 'POS', 'Device', 0, 184, 'LineDisplayPort', 'Pole display port', '', 'S', '', '', 0, ''),
  (185, 10001, '001', '001', 'POS', 'Device', 0, 185, 'DisplayPluPrice', 'Pole display price', '', 'S', '', '', 0, ''),
  (186, 10001, '001', '001', 'POS', 'Device', 0, 186, 'CashDrawerCode', 'Cash drawer code', '', 'S', '', '', 0, ''),
  (187, 10001, '001', '001', 'POS', 'Device', 0, 187, 'CashDrawerCardFile', 'Cash drawer card file', '', 'S', '', '', 0, ''),
  (188, 10001, '001', '001', 'POS', 'Device', 0, 188, 'fICCardReader', 'IC card reader', '', 'S', '', '', 0, ''),
  (189, 10001, '001', '001', 'POS', 'Device', 0, 189, 'fICCardType', 'IC card type', '', 'S', '', '', 0, ''),
  (190, 10001, '001', '001', 'POS', 'Device', 0, 190, 'ICCardPort', 'IC card port', '-1', 'S', '', '', 0, ''),
  (191, 10001, '001', '001', 'POS', 'Device', 0, 191, 'WeightDevCom', 'Scale port', '', 'S', '', '', 0, ''),
  (192, 10001, '001', '001', 'POS', 'Device', 0, 192, 'WeightDevRate', 'Scale baud rate', '', 'S', '', '', 0, ''),
  (193, 10001, '001', '001', 'POS', 'Device', 0, 193, 'WeightDevSPValue', 'Scale tare', '0', 'S', '', '', 0, ''),
  (194, 10001, '001', '001', 'POS', 'Device', 0, 194, 'WeightDevType', 'Scale type', '', 'S', '', '', 0, ''),
  (195, 10001, '001', '001', 'POS', 'Device', 0, 195, 'WtManualConfirm', 'Scale reading mode', '', 'S', '', '', 0, ''),
  (196, 10001, '001', '001', 'POS', 'Device', 0, 196, 'WtDevRoundOp', 'Scale rounding', '', 'S', '', '', 0, ''),
  (197, 10001, '001', '001', 'POS', 'Screen', 0, 197, 'DMonitorSPEfect', 'Customer screen effect', '', 'S', '', '', 0, ''),
  (198, 10001, '001', '001', 'POS', 'Screen', 0, 198, 'DMonitorShowFoodInfo', 'Customer screen products', '', 'S', '', '', 0, ''),
  (199, 10001, '001', '001', 'POS', 'Screen', 0, 199, 'DMonitorShowFoodPic', 'Customer screen pictures', '', 'S', '', '', 0, ''),
  (200, 10001, '001', '001', 'POS', 'Screen', 0, 200, 'DMonitorShowMbQrCode', 'Customer screen member QR code', '', 'S', '', '', 0, ''),
  (201, 10001, '001', '001', 'POS', 'Screen', 0, 201, 'DMonitorPicPath', 'Customer screen picture folder', '', 'S', '', '', 0, ''),
  (202, 10001, '001', '001', 'POS', 'Screen', 0, 202, 'DMonitorFoodPicPath', 'Customer screen product picture folder', '', 'S', '', '', 0, ''),
  (203, 10001, '001', '001', 'POS', 'AI', 0, 203, 'AiCamDevName', 'AI camera', '', 'S', '', '', 0, ''),
  (204, 10001, '001', '001', 'POS', 'AI', 0, 204, 'AiCamVideoFormats', 'AI camera format', '', 'S', '', '', 0, ''),
  (205, 10001, '001', '001', 'POS', 'AI', 0, 205, 'AiCapAreaData', 'AI capture area', '', 'S', '', '', 0, ''),
  (206, 10001, '001', '001', 'POS', 'AI', 0, 206, 'AiCapAreaMode', 'AI capture area mode', '', 'S', '', '', 0, ''),
  (207, 10001, '001', '001', 'POS', 'AI', 0, 207, 'AiEnableSound', 'AI sound', 'N', 'S', '', '', 0, ''),
  (208, 10001, '001', '001', 'POS', 'AI', 0, 208, 'AiGalleryTrigger', 'AI gallery trigger', '', 'S', '', '', 0, ''),
  (209, 10001, '001', '001', 'POS', 'AI', 0, 209, 'AiPopFormShow', 'AI pop-up', 'N', 'S', '', '', 0, ''),
  (210, 10001, '001', '001', 'POS', 'AI', 0, 210, 'AiPredictTrigger', 'AI predict trigger', '', 'S', '', '', 0, ''),
  (211, 10001, '001', '001', 'POS', 'AI', 0, 211, 'AiSavePredictFile', 'AI save predictions', 'N', 'S', '', '', 0, ''),
  (212, 10001, '001', '001', 'POS', 'AI', 0, 212, 'PosAiFuncEnable', 'AI on', 'N', 'S', '', '', 0, '');

-- Preset discounts (the third is off) and business periods (code type T).
CREATE TABLE IF NOT EXISTS tbl_discount (TId INTEGER PRIMARY KEY, TAccount INTEGER, DiscNo TEXT, DiscName TEXT, DiscType TEXT, DiscUse TEXT, DiscStatus TEXT,
  DiscAmt REAL, CreateMan TEXT, CreateDate TEXT, ModifyMan TEXT, ModifyDate TEXT, Remark TEXT);
INSERT OR REPLACE INTO tbl_discount VALUES (1, 10001, '01', '10% off', 'R', 'Y', 'Y', 90, '', '2026-01-01 00:00:00', '', NULL, ''),
  (2, 10001, '02', '5 off', 'A', 'Y', 'Y', 5, '', '2026-01-01 00:00:00', '', NULL, ''),
  (3, 10001, '03', 'Staff', 'R', 'Y', 'N', 80, '', '2026-01-01 00:00:00', '', NULL, '');
CREATE TABLE IF NOT EXISTS tbl_codeInfo (TId INTEGER PRIMARY KEY, TAccount INTEGER, codeno TEXT, codeType TEXT, codeName TEXT, fIndex INTEGER, Remark TEXT);
INSERT OR REPLACE INTO tbl_codeInfo VALUES (1, 10001, '01', 'T', 'Morning', 1, ''), (2, 10001, '02', 'T', 'Evening', 2, ''), (3, 10001, '01', 'R', 'Damaged', 1, '');

-- Receipt template "PosBill" (ts_posinfo PosBillName) under the root Bills: the bill row (32 columns wide), then header (01), item lines (02) and footer (03) rows.
CREATE TABLE IF NOT EXISTS tbl_posBill (TId INTEGER PRIMARY KEY, TAccount INTEGER, warehouseId TEXT, itemno TEXT, itemName TEXT, ParentNo TEXT, itemIndex INTEGER,
  AreaNo TEXT, AreaName TEXT, itemAlias TEXT, itemWidth INTEGER, itemVisible TEXT, LineLF TEXT, LFCount INTEGER, LineHeight INTEGER, ItemAndValue TEXT, disFormat TEXT,
  disColor INTEGER, drvFontSize INTEGER, drvFontName TEXT, drvFontStyle TEXT, codeFontStyle TEXT, codeDeepFlag TEXT, alignment TEXT, overRange TEXT, FlagGroup TEXT,
  spLineStyle TEXT, lineMarkStr TEXT, SysFlag TEXT, StepFlag TEXT, ValueStyle TEXT, ItemRemark TEXT);
INSERT OR REPLACE INTO tbl_posBill VALUES
  (140, 10001, '', 'Bills', 'Bill templates', '0', 0, '', '', '', 32, 'Y', 'Y', 1, 10, 'N', '|', 0, 9, '', '', '', 'N', 'left', 'R', '', 'N', '', '', '', 'v', ''),
  (1, 10001, '', 'PosBill', 'Receipt', 'Bills', 1, '', '', '', 32, 'Y', 'Y', 1, 10, 'N', '|', 0, 9, '', '', '', 'N', 'left', 'R', '', 'N', '', '', '', 'v', ''),
  (2, 10001, '', 'PosBillFlowNo', 'Flow number', 'PosBill', 2, '01', 'Header', 'No:', 32, 'Y', 'Y', 1, 10, 'N', '|', 0, 9, '', '', '', 'N', 'left', 'R', '', 'N', '', '', '', 'lv', ''),
  (3, 10001, '', 'PosBillFoodName', 'Product', 'PosBill', 3, '02', 'Items', '', 32, 'Y', 'Y', 1, 10, 'N', '|', 0, 9, '', '', '', 'N', 'left', 'R', '', 'N', '', '', '', 'v', ''),
  (4, 10001, '', 'PosBillSubAmt', 'Amount', 'PosBill', 4, '02', 'Items', 'Amount:', 32, 'Y', 'Y', 1, 10, 'N', 'F|0.00', 0, 9, '', '', '', 'N', 'left', 'R', '', 'N', '', '', '', 'lv', ''),
  (5, 10001, '', 'PosBillShouldAmt', 'Total', 'PosBill', 5, '03', 'Footer', 'Total:', 32, 'Y', 'Y', 1, 10, 'N', '|', 0, 9, '', '', '', 'N', 'left', 'R', '', 'N', '', '', '', 'lv', '');

CREATE TABLE IF NOT EXISTS ts_sysinfo (TId INTEGER PRIMARY KEY, TAccount INTEGER, PName TEXT, PValue TEXT, Remark TEXT);
INSERT OR REPLACE INTO ts_sysinfo VALUES (1, 10001, 'StoreName', 'Demo Shop', ''), (2, 10001, 'Currency', 'CNY', ''),
  (3, 10001, 'icCardUniqueMobileNo', 'Y', ''),
  (4, 10001, 'CompanyName', 'Demo Company', ''), (5, 10001, 'AccBrandName', 'Demo Brand', '');

CREATE TABLE IF NOT EXISTS ts_scInfo (TId INTEGER PRIMARY KEY, TAccount INTEGER, warehouseId TEXT, PName TEXT, PValue TEXT, Remark TEXT);
INSERT OR REPLACE INTO ts_scInfo VALUES (1, 10001, '001', 'ScoreRate', '1', '');
-- Scale labels (read on every scan): prefix 2, a 5-digit PLU, then the amount (13) or amount and weight (18).
INSERT OR REPLACE INTO ts_scInfo VALUES (11, 10001, '001', 'POSBalanceFlag', '2', ''), (12, 10001, '001', 'POSBalancePluCodeLen', '5', ''),
  (13, 10001, '001', 'POSBalanceAmtRound', '2', ''), (14, 10001, '001', 'POSBalanceQtyRound', '3', ''),
  (15, 10001, '001', 'POSBalanceCalcType13', 'A', ''), (16, 10001, '001', 'POSBalanceCalcType18', 'AQ', '');
-- The rest of the scale settings page (getBarCodeScaleList reads all fourteen).
INSERT OR REPLACE INTO ts_scInfo VALUES (140, 10001, '001', 'POSBalanceQtyRdExt', '0', ''), (141, 10001, '001', 'POSBalanceDSpPrice', 'N', ''),
  (142, 10001, '001', 'POSBalanceExportDir', '', ''), (143, 10001, '001', 'POSBalanceFtpDir', '', ''), (144, 10001, '001', 'POSBalancePayHotKey', '', ''),
  (145, 10001, '001', 'POSBalancePluName', 'N', ''), (146, 10001, '001', 'POSBalanceType', '0', ''), (147, 10001, '001', 'POSBalanceAutoSpPrice', 'N', '');

-- ---------- members (api/MbInfo, MbCardFlow/Get_CardFlow) ----------
-- One member type (stored value, 95%, 10% more on top-ups), two members: M0001 Alice (card C0001: 100.00, 50 points), M0002 Bob (card C0002: 0, on-account limit 500).
CREATE TABLE IF NOT EXISTS pos_mbtype (TId INTEGER PRIMARY KEY, TAccount INTEGER, WarehouseID TEXT, TypeID TEXT, TypeName TEXT, MbCardProp TEXT, SellWay TEXT,
  Discount NUMERIC, ScoreFlag TEXT, ScoreUnit NUMERIC, AmtFlag TEXT, SpPriceFlag TEXT, MbExt TEXT, RoundScore TEXT, CardCostAmt NUMERIC, RtnType TEXT,
  WeekStr TEXT, WeekNum INTEGER, LcMbFlag INTEGER, LcMbView INTEGER, AddGiveRate NUMERIC);
INSERT OR REPLACE INTO pos_mbtype (TId, TAccount, WarehouseID, TypeID, TypeName, MbCardProp, SellWay, Discount, ScoreFlag, ScoreUnit, AmtFlag, SpPriceFlag, MbExt,
  RoundScore, CardCostAmt, RtnType, WeekStr, WeekNum, LcMbFlag, LcMbView, AddGiveRate)
  VALUES (1, 10001, '001', '01', 'Regular member', '1', '1', 0.95, 'G', 1, 'Y', 'Y', 'HQ', 'T', 0, '1', '1111111', 1, 0, 0, 10);

CREATE TABLE IF NOT EXISTS pos_mbInfo (TId INTEGER PRIMARY KEY, TAccount INTEGER, WarehouseID TEXT, mbNo TEXT, mbName TEXT, mbtype TEXT, mbSex TEXT, mbMobile TEXT,
  mbBirthday TEXT, mbDateLimit TEXT, mbCardNo TEXT, mbPassword TEXT, cardState TEXT, DeliveryCardFlag TEXT, DeliveryDate TEXT, CanHoldAmt NUMERIC, HaveHoldAmt NUMERIC,
  MbExt TEXT, mbSpellName TEXT, CreateDate TEXT, ModifyDate TEXT);
INSERT OR REPLACE INTO pos_mbInfo (TId, TAccount, WarehouseID, mbNo, mbName, mbtype, mbSex, mbMobile, mbBirthday, mbDateLimit, mbCardNo, mbPassword, cardState,
  DeliveryCardFlag, DeliveryDate, CanHoldAmt, HaveHoldAmt, MbExt, mbSpellName, CreateDate, ModifyDate) VALUES
  (1, 10001, '001', 'M0001', 'Alice', '01', 'F', '13800000001', '1990-05-01 00:00:00', '2030-12-31 00:00:00', 'C0001', '', '正常', 'Y', '2026-01-01 00:00:00', 0, 0, 'HQ', 'A', '2026-01-01 00:00:00', '2026-01-01 00:00:00'),
  (2, 10001, '001', 'M0002', 'Bob', '01', 'M', '13800000002', '1985-10-10 00:00:00', '2030-12-31 00:00:00', 'C0002', '', '正常', 'Y', '2026-01-01 00:00:00', 500, 0, 'HQ', 'B', '2026-01-01 00:00:00', '2026-01-01 00:00:00');

CREATE TABLE IF NOT EXISTS pos_mbCard (TId INTEGER PRIMARY KEY, TAccount INTEGER, WarehouseID TEXT, mbno TEXT, CardID TEXT, MbExt TEXT, CardTypeID TEXT, CardStatus TEXT,
  CardStartDate TEXT, CardEndDate TEXT, CardTAmt NUMERIC, CardAddAmt NUMERIC, CardSubAmt NUMERIC, CardCurrAmt NUMERIC, CardTScore NUMERIC, CardSubScore NUMERIC,
  CardCurrScore NUMERIC, SellWay TEXT, ScoreFlag TEXT, AmtFlag TEXT, ModifyDate TEXT);
INSERT OR REPLACE INTO pos_mbCard (TId, TAccount, WarehouseID, mbno, CardID, MbExt, CardTypeID, CardStatus, CardStartDate, CardEndDate, CardTAmt, CardAddAmt, CardSubAmt,
  CardCurrAmt, CardTScore, CardSubScore, CardCurrScore, SellWay, ScoreFlag, AmtFlag, ModifyDate) VALUES
  (1, 10001, '001', 'M0001', 'C0001', 'HQ', '01', '正常', '2026-01-01 00:00:00', '2030-12-31 00:00:00', 0, 100, 0, 100, 50, 0, 50, '1', 'Y', 'Y', '2026-01-01 00:00:00'),
  (2, 10001, '001', 'M0002', 'C0002', 'HQ', '01', '正常', '2026-01-01 00:00:00', '2030-12-31 00:00:00', 0, 0, 0, 0, 0, 0, 0, '1', 'Y', 'Y', '2026-01-01 00:00:00');

CREATE TABLE IF NOT EXISTS pos_mbCardFlow (TId INTEGER PRIMARY KEY, TAccount INTEGER, WarehouseID TEXT, cardId TEXT, MbNo TEXT, operDate TEXT, AddType TEXT, addAmt NUMERIC,
  realAmt NUMERIC, remainAmt NUMERIC, LastCardAmt NUMERIC, operId TEXT, remark TEXT, POSNO TEXT, Accdate TEXT, tranFlowNo TEXT, AddScore NUMERIC, PayWay TEXT, MbExt TEXT, UniqueFlowNo TEXT);
INSERT OR REPLACE INTO pos_mbCardFlow (TId, TAccount, WarehouseID, cardId, MbNo, operDate, AddType, addAmt, realAmt, remainAmt, LastCardAmt, operId, remark, POSNO, Accdate,
  tranFlowNo, AddScore, PayWay, MbExt, UniqueFlowNo) VALUES
  (1, 10001, '001', 'C0001', 'M0001', '2026-01-02 10:00:00', 'A', 100, 100, 100, 100, '1001', 'top-up', 'SC', '2026-01-02', 'T0001', 0, '0', 'HQ', 'SEED-1'),
  (2, 10001, '001', 'C0001', 'M0001', '2026-01-03 11:00:00', 'Y', 0, 0, 0, 0, '1001', 'member discount', '001', '2026-01-03', '0012026010300001', 50, '', 'HQ', 'SEED-2');

CREATE TABLE IF NOT EXISTS pos_mbInfo_log (TId INTEGER PRIMARY KEY, TAccount INTEGER, WarehouseID TEXT, mbno TEXT, mbState TEXT, mbRemark TEXT, operID TEXT, operdate TEXT, MbExt TEXT);
CREATE TABLE IF NOT EXISTS pos_mbHoldRecFlow (TId INTEGER PRIMARY KEY, TAccount INTEGER, warehouseId TEXT, operDate TEXT, mbno TEXT, tranFlowNo TEXT, billAmt NUMERIC, paidAmt NUMERIC, unPaidAmt NUMERIC);

-- ---------- sub-cards (api/SubCard): activity 1 "Car wash 10x" of product 3000001; Alice (MbTid 1) holds order SC0001 (8 of 10 left) ----------
INSERT OR REPLACE INTO tbl_foodinfo (TId, TAccount, WarehouseID, YSWarehouseNo, foodno, itemno, foodname, spellName, catno, unitno, supno, costPrice, salePrice1, MemberPrice,
  DisableFlag, discFlag, currpriceFlag, foodType, itemsize, ModifyDate)
  VALUES (6, 10001, '001', '', '3000001', '3001', 'Car wash (service)', 'XC', '02', '02', 'S01', 0, 30, 30, '0', 'N', 'N', '0', '', '2026-01-01 00:00:00');
INSERT OR REPLACE INTO tbl_stock VALUES (6, 10001, '001', '3000001', 0, 0);
CREATE TABLE IF NOT EXISTS pos_mb_subcard_activity (Id INTEGER PRIMARY KEY, TAccount INTEGER, WarehouseID TEXT, ActivityNo TEXT, ActivityName TEXT, TotalAmount NUMERIC,
  CreateDate TEXT, Status INTEGER, Remark TEXT, CommissionType TEXT, CommissionValue NUMERIC, CommissionTime INTEGER, StoreIds TEXT);
INSERT OR REPLACE INTO pos_mb_subcard_activity VALUES (1, 10001, '001', 'A001', 'Car wash 10x', 200, '2026-01-01 00:00:00', 1, '', 'Percent', 5, 1, '');
CREATE TABLE IF NOT EXISTS pos_mb_subcard_activity_items (Id INTEGER PRIMARY KEY, ActivityId INTEGER, ProductId TEXT, ProductName TEXT, ProductPrice NUMERIC, TotalCount INTEGER,
  Unit TEXT, OriginalTotalAmount NUMERIC);
INSERT OR REPLACE INTO pos_mb_subcard_activity_items VALUES (1, 1, '3000001', 'Car wash (service)', 30, 10, 'time', 300);
CREATE TABLE IF NOT EXISTS pos_mb_subcard_purchase_items (Id INTEGER PRIMARY KEY, OrderNo TEXT, TAccount INTEGER, WarehouseID TEXT, MbTid INTEGER, ActivityId INTEGER,
  ActivityName TEXT, ExpireDate TEXT, CreateDate TEXT, SellerId TEXT, SellerName TEXT, Status INTEGER, ProductId TEXT, ProductName TEXT, ProductPrice NUMERIC,
  PackagePrice NUMERIC, TotalCount INTEGER, UsedCount INTEGER, RemainingCount INTEGER, BuyQuantity INTEGER, TotalAmount NUMERIC, CommissionType TEXT,
  CommissionValue NUMERIC, CommissionAmount NUMERIC);
INSERT OR REPLACE INTO pos_mb_subcard_purchase_items VALUES (1, 'SC0001', 10001, '001', 1, 1, 'Car wash 10x', '2027-12-31', '2026-01-05 09:00:00', '1001', 'Admin', 1,
  '3000001', 'Car wash (service)', 30, 20, 10, 2, 8, 1, 200, 'Percent', 5, 10);
CREATE TABLE IF NOT EXISTS pos_mb_subcard_records (Id INTEGER PRIMARY KEY, TAccount INTEGER, WarehouseID TEXT, OrderNo TEXT, ProductId TEXT, ProductName TEXT,
  ProductPrice NUMERIC, PackagePrice NUMERIC, RecordType INTEGER, Count INTEGER, Amount NUMERIC, CreateDate TEXT, OperatorId TEXT, OperatorName TEXT);
INSERT OR REPLACE INTO pos_mb_subcard_records VALUES
  (1, 10001, '001', 'SC0001', '3000001', 'Car wash (service)', 30, 20, 0, 10, 200, '2026-01-05 09:00:00', '1001', 'Admin'),
  (2, 10001, '001', 'SC0001', '3000001', 'Car wash (service)', 30, 20, 1, 2, 40, '2026-01-06 09:00:00', '1002', 'Cashier');
CREATE TABLE IF NOT EXISTS pos_mb_subcard_commission_report (Id INTEGER PRIMARY KEY, TAccount INTEGER, WarehouseID TEXT, OrderNo TEXT, RelatedId INTEGER, RelatedType INTEGER,
  MbTid INTEGER, ActivityId INTEGER, ActivityName TEXT, ProductId TEXT, ProductName TEXT, Amount NUMERIC, CommissionType TEXT, CommissionValue NUMERIC,
  CommissionAmount NUMERIC, PersonId TEXT, PersonName TEXT, CommissionDate TEXT, Status INTEGER);
INSERT OR REPLACE INTO pos_mb_subcard_commission_report VALUES
  (1, 10001, '001', 'SC0001', 0, 1, 1, 1, 'Car wash 10x', '3000001', 'Car wash (service)', 40, 'Percent', 5, 2, '1002', 'Cashier', '2026-01-06 09:00:00', 1);

-- ---------- coupons (api/Coupons): coupon 1 (5 off 50, Cola only); Alice holds CP0001 (unused) and CP0002 (used) ----------
CREATE TABLE IF NOT EXISTS tbl_couponInfo (TId INTEGER PRIMARY KEY, TAccount INTEGER, warehouseId TEXT, cpNo INTEGER, cpName TEXT, cpRemark TEXT, cpType TEXT, cpAmt NUMERIC,
  cpLmtAmt NUMERIC, cpTimeFlag INTEGER, cpStartDate TEXT, cpEndDate TEXT, cpState INTEGER, cpLmtPlu TEXT, pluCpType TEXT);
INSERT OR REPLACE INTO tbl_couponInfo VALUES (1, 10001, '', 1, '5 off 50', '', 'A', 5, 50, 0, '2026-01-01 00:00:00', '2030-12-31 23:59:59', 1, 'Y', 'P');
CREATE TABLE IF NOT EXISTS tbl_couponPluInfo (TId INTEGER PRIMARY KEY, TAccount INTEGER, wareId TEXT, cpNo INTEGER, pluType TEXT, pluNo TEXT, operDate TEXT);
INSERT OR REPLACE INTO tbl_couponPluInfo VALUES (1, 10001, '', 1, 'P', '6901234567892', '2026-01-01 00:00:00');
CREATE TABLE IF NOT EXISTS tbl_couponBarcode (TId INTEGER PRIMARY KEY, TAccount INTEGER, warehouseId TEXT, cpBarcode TEXT, promNo INTEGER, cpNo INTEGER, rcvDate TEXT,
  StartDate TEXT, endDate TEXT, usedState INTEGER, useDate TEXT, checkWareId TEXT, tranFlowNo TEXT, mbNo TEXT, checkDev INTEGER);
INSERT OR REPLACE INTO tbl_couponBarcode VALUES
  (1, 10001, '', 'CP0001', 0, 1, '2026-01-01 00:00:00', '2026-01-01 00:00:00', '2030-12-31 23:59:59', 0, NULL, '', '', 'M0001', 0),
  (2, 10001, '', 'CP0002', 0, 1, '2026-01-01 00:00:00', '2026-01-01 00:00:00', '2030-12-31 23:59:59', 1, '2026-01-03 11:00:00', '001', '0012026010300001', 'M0001', 1);

-- ---------- take-out (WmApiHost): the till's securityId SEC10001 (account 10001); cert = Base64("SEC10001" TAB "001") = U0VDMTAwMDEJMDAx ----------
-- E1001 (ele) waits as a new order; M2001 (meituan) was confirmed and its customer asks to cancel; Y3001 (own shop) waits as a new order.
INSERT OR REPLACE INTO srv_wmcert VALUES ('SEC10001', 10001);
-- Take-out settings of warehouse 001: both platforms (A), own-shop orders on, slips printed on the CUPS queue PDF.
INSERT OR REPLACE INTO ts_scInfo VALUES (60, 10001, '001', 'WmInterFuncType', 'A', ''), (61, 10001, '001', 'ZyWm_Enabled', 'Y', ''), (62, 10001, '001', 'WmPrintBill', 'Y', ''),
  (63, 10001, '001', 'WmDrvPrinterName', 'PDF', '');
INSERT OR REPLACE INTO srv_wmorder (Id, TAccount, WareHouseID, WmFrom, FlowNo, State, Pending, CustName, CustTel, CustAddr, CustRemark, ShippingFee, BoxPrice, BoxNum,
  Income, DeliveryTime, OpenId, InvoiceType, InvoiceTitle, TaxpayerId, Items, Pays, CreateUtc) VALUES
  (1, 10001, '001', 'ele', 'E1001', 'new', 'new', 'Carol', '13900000001', 'Demo Road 8', 'no ice', '3', '1', '1', '12.5', '2026-12-14 12:00:00', '', '', '', '',
   '[{"ItemSeq":"1","foodNo":"6901234567892","foodName":"Cola 330ml","FoodType":"0","SaleQty":"2","SalePrice":"3.5"},{"ItemSeq":"2","foodNo":"6909876543227","foodName":"Soap","FoodType":"0","SaleQty":"1","SalePrice":"4.5"}]',
   '[{"PayNo":"EL","PayAmt":"15.5","PayCardNo":"","PayReamrk":"online","OutFlowNo":"ELE-778001"}]', '2026-12-14 03:00:00'),
  (2, 10001, '001', 'meituan', 'M2001', 'refunding', 'cancel', 'Dave', '13900000002', 'Demo Road 9', '', '2', '0', '0', '7', '2026-12-14 12:30:00', '', '', '', '',
   '[{"ItemSeq":"1","foodNo":"6901234567908","foodName":"Orange juice 1L","FoodType":"0","SaleQty":"1","SalePrice":"8.8"}]',
   '[{"PayNo":"MT","PayAmt":"8.8","PayCardNo":"","PayReamrk":"online","OutFlowNo":"MT-55001"}]', '2026-12-14 03:05:00'),
  (3, 10001, '001', 'YcWm', 'Y3001', 'new', 'new', 'Erin', '13900000003', 'Self pick-up', '', '0', '0', '0', '12.8', '2026-12-14 13:00:00', '', '', '', '',
   '[{"ItemSeq":"1","foodNo":"6909876543210","foodName":"Tissue 10x100","FoodType":"0","SaleQty":"1","SalePrice":"12.8"}]',
   '[{"PayNo":"WX","PayAmt":"12.8","PayCardNo":"","PayReamrk":"wechat","OutFlowNo":"WX-9001"}]', '2026-12-14 03:10:00');
-- Group-buy coupons: DY0001 (douyin, one use), MT0001 (meituan, three uses).
INSERT OR REPLACE INTO srv_groupon (Platform, Code, TAccount, EncryptedCode, Title, SkuId, MarketPrice, PayPrice, Qty, UsedQty, ExpireTime, VerifyToken, VerifyId, CertificateId, EOrderId) VALUES
  ('douyin', 'DY0001', 10001, 'ENC-DY0001', 'Cola set', '7001', 10, 7.9, 1, 0, '2030-12-31 23:59:59', '', '', '', ''),
  ('meituan', 'MT0001', 10001, '', 'Juice 2 pack', '5001', 17.6, 12, 3, 0, '2030-12-31 23:59:59', '', '', '', '');
-- The shared barcode library (User/GetMSYproductId answers codes the till does not hold).
INSERT OR REPLACE INTO srv_productlib VALUES ('6900000000011', 'Mineral water 550ml', 'KQS', 2.0, 'Demo', '');

-- The till asks GetDowTable for pages of 50000 rows: 49996 more stock rows (of no product) make tbl_stock 50001 rows, two pages.
INSERT OR REPLACE INTO tbl_stock (TId, TAccount, WarehouseID, pluno, stockQty, stockPrice)
  WITH RECURSIVE n(i) AS (SELECT 6 UNION ALL SELECT i + 1 FROM n WHERE i < 50001) SELECT i, 10001, '001', 'P' || i, 0, 0 FROM n;
