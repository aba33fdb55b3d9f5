-- ライブラリ共通スクリプト（Shift_JIS）
[logOutput]
insert into t_log (batch_no, detail) values (&1, '&2')
