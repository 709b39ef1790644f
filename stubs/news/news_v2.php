{"comment":"Stand-in for the news server's feed, not the feed itself.",
"data":[
{"title":"Peace week","content":"Keep every country happy for a week and watch the planet thrive.","date":"2026-07-01","image":"news1.png"},
{"title":"New hats in the shop","content":"Fresh decorations have arrived for your avatar.","date":"2026-06-20"}
]}
