-- 示例数据：账户 900 的几行，供 examples/Program.cs 的每个调用打印结果
INSERT INTO TP_MST_SYSTEMSETTING VALUES (900, 'PrintMode', 'Duplex');
INSERT INTO TP_MST_SystemDate VALUES (900, 1, '2026-12-10 08:30:00');
INSERT INTO TP_MST_Post VALUES (9001, 900, 'QC', 'Quality control', 'Line 1', 1);
INSERT INTO TP_MST_DataDictionary VALUES (9001, 900, 'WorkType', 'Day shift', 1), (9002, 900, 'WorkType', 'Night shift', 1);
INSERT INTO TP_MST_BarCode VALUES (900, '6901234567892', 'LBL-900');
