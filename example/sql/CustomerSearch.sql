-- ŒÚ‹qŒŸõ‰æ–Êi:cond_nm ‚Í•”•ªˆê’vA:cond_kbn ‚Í‹ó‚È‚çğŒ‚È‚µj
[load_grd_list]
select c.cust_id, c.cust_nm, k.han_nm as kbn_nm, p.han_nm as pref_nm
  from m_customer c
  left join v_hanyo_all k on k.han_kbn = 'KBN' and k.han_cd = c.kbn
  left join v_hanyo_all p on p.han_kbn = 'PREF' and p.han_cd = c.pref_cd
 where c.cust_nm like '%:cond_nm%'
   and (':cond_kbn' = '' or c.kbn = ':cond_kbn')
 order by c.cust_id
