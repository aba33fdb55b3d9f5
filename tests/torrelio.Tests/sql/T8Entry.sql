-- •i–Ú“o˜^‚Ì•\‚ÆÌ”Ô
[create]
create table if not exists t8_item (t8_id integer primary key, t8_nm text, t8_flag text, t8_qty integer, t8_memo text,
	t8_ins_user text, t8_upd_user text, t8_kbn text);
create sequence if not exists t8_seq_item;
create table if not exists t8_goods (t8_g_cd text primary key, t8_g_nm char(10), t8_g_price integer);
insert into t8_goods values ('A01', '‚è‚ñ‚²', 120) on conflict do nothing

[session]
select ':s_id' as sid, ':t8_who' as who, t8_nm from t8_item where t8_id = :t8_id
