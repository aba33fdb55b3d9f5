-- 明細の合計を試すグリッド
[load_c_grid]
select 100 as t8_g_amt union all select 250
