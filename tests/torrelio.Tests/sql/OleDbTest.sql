-- OLE DB route (form OleDbTest): bind values come from the form's local session
[create]
create table if not exists t_oledb_test (id integer primary key, name text)

[clear]
delete from t_oledb_test

[insert]
insert into t_oledb_test (id, name) values (:ole_id, ':ole_name')

[select]
select id, name from t_oledb_test where id = :ole_id
