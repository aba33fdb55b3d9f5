-- テスト用スクリプト
[create]
create table if not exists t_script_test (id integer primary key, name text)

[clear]
delete from t_script_test

[insert]
/* &1 = id, :name = bind value */
insert into t_script_test (id, name) values (&1, ':name')

[select]
select id, name from t_script_test where id >= &1 order by id -- comment

[by_name]
select id, name from t_script_test where name = ':name'
