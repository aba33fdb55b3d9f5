-- ŒÚ‹q“o˜^‰æ–Ê
[load_grd_item]
select i.line_no, i.item_cd, h.han_nm as item_nm, i.qty, i.unit_price, i.deliv_date, i.amount
  from t_customer_item i
  left join v_hanyo_all h on h.han_kbn = 'ITEM' and h.han_cd = i.item_cd
 where cast(i.cust_id as text) = ':cust_id'
 order by i.line_no

[delete_items]
delete from t_customer_item where cast(cust_id as text) = ':cust_id'
