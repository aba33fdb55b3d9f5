-- スキーマとサンプルデータ（Shift_JIS）。起動時に毎回読み込み直す。
set client_encoding = 'SJIS';

drop view if exists v_hanyo_all;
drop table if exists m_hanyo, m_bumon, m_ope_kind, t_log;
drop sequence if exists seq_session_id;

-- 汎用コードマスタ（子コードは親コード p_han_cd の下の c_han_cd）
create table m_hanyo (
	han_kbn text not null,
	p_han_cd text not null default '',
	c_han_cd text not null,
	han_nm text not null,
	sort_key integer not null default 0,
	primary key (han_kbn, p_han_cd, c_han_cd)
);
create view v_hanyo_all as
	select han_kbn, p_han_cd || c_han_cd as han_cd, p_han_cd, c_han_cd, han_nm, sort_key from m_hanyo;

create sequence seq_session_id;

create table t_log (
	batch_no integer,
	detail text,
	log_date timestamp not null default current_timestamp
);

create table m_bumon (
	bumon_cd text primary key,
	bumon_nm text not null
);

create table m_ope_kind (
	ope_kind text primary key,
	ope_kind_nm text not null
);

insert into m_hanyo (han_kbn, p_han_cd, c_han_cd, han_nm, sort_key) values
	('KBN', '', '1', '法人', 1),
	('KBN', '', '2', '個人', 2),
	('PREF', '', '13', '東京都', 1),
	('PREF', '', '27', '大阪府', 2),
	('CITY', '13', '01', '千代田区', 1),
	('CITY', '13', '02', '中央区', 2),
	('CITY', '27', '01', '大阪市', 1),
	('ITEM', '', 'A01', 'りんご', 1),
	('ITEM', '', 'A02', 'みかん', 2),
	('ITEM', '', 'B01', 'キャベツ', 3);

insert into m_bumon (bumon_cd, bumon_nm) values ('100', '営業部'), ('200', '総務部');
insert into m_ope_kind (ope_kind, ope_kind_nm) values ('1', '登録'), ('2', '更新'), ('3', '削除');
