-- 明細グリッドのテスト（Shift_JIS）
[reset]
create table if not exists t_g_detail (g_slip text, g_no text, g_cd text, g_qty integer, g_price numeric(10,2), g_date varchar(8), g_upd text, primary key (g_slip, g_no));
delete from t_g_detail;
insert into t_g_detail (g_slip, g_no, g_cd, g_qty, g_price, g_date) values ('S1', '1', 'A01', 2, 100, '20240101'), ('S1', '2', 'A02', 3, 50, null), ('S2', '1', 'B01', 9, 10, null)

[load_grdDtl]
select g_no, g_cd, g_qty, g_price, g_date from t_g_detail where g_slip = ':g_slip' order by g_no
