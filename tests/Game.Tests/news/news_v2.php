{"data":[
{"title":"Peace week","content":"Keep every country happy.","date":"2026-07-01"},
{"title":"No date","content":"This entry lacks its date."}
]}
