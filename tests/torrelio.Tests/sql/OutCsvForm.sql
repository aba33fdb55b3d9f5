-- outputCsvScript / outputCsvScriptFixed
[csv]
select 'A001' as cd, '"R“c",‘¾˜Y' as name, 1200 as amt union all select 'A002', '²“¡', null order by 1
