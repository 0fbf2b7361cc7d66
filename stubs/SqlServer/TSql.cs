// A stand-in for Microsoft SQL Server's TDS endpoint, for this project's tests and runs:
// rewrites the T-SQL forms that the project's SQL uses into PostgreSQL's dialect.
// Identifiers: every bare or [bracketed] name that is no keyword, function or parameter is quoted with the case
// the database has for it (tables, views, columns and functions of schema public, matched ignoring case), so the
// schema is written with quoted mixed-case names exactly as the code names them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Npgsql;

namespace SqlServerStandIn
{
    enum K { Ws, Word, QIdent, Str, Num, Param, Sys, Punct }

    class Tok
    {
        public K Kind; public string Text;
        public override string ToString() => Text;
        public bool Is(string w) => (Kind == K.Word || Kind == K.Punct) && string.Equals(Text, w, StringComparison.OrdinalIgnoreCase);
        public bool IsName => Kind == K.Word || Kind == K.QIdent;
    }

    /// <summary>A procedure (PostgreSQL function) of schema public.</summary>
    class Proc
    {
        public string Name, RetType; public bool RetSet;
        public string[] ArgNames, ArgTypes; public char[] Modes;
    }

    /// <summary>What the database holds: real-case names, text columns, functions. Reloaded after DDL and on unknown names.</summary>
    static class Schema
    {
        public static Dictionary<string, string> Names = new(StringComparer.OrdinalIgnoreCase);
        public static HashSet<string> Exact = new(), Tables = new(StringComparer.OrdinalIgnoreCase), TextCols = new(StringComparer.OrdinalIgnoreCase);
        public static Dictionary<string, Proc> Procs = new(StringComparer.OrdinalIgnoreCase);
        static readonly object lk = new();

        public static void Load(NpgsqlConnection c)
        {
            var names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); var exact = new HashSet<string>();
            var tables = new HashSet<string>(StringComparer.OrdinalIgnoreCase); var text = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var procs = new Dictionary<string, Proc>(StringComparer.OrdinalIgnoreCase);
            void add(string n) { exact.Add(n); if (!names.ContainsKey(n) || n.ToLowerInvariant() != n) names[n] = n; }
            using (var cmd = new NpgsqlCommand(@"SELECT table_name, NULL, NULL FROM information_schema.tables WHERE table_schema = 'public'
                UNION ALL SELECT table_name, column_name, data_type FROM information_schema.columns WHERE table_schema = 'public'", c))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                {
                    if (r.IsDBNull(1)) { add(r.GetString(0)); tables.Add(r.GetString(0)); continue; }
                    add(r.GetString(1));
                    if (r.GetString(2) is "character varying" or "text" or "character") text.Add(r.GetString(1));
                }
            using (var cmd = new NpgsqlCommand(@"SELECT p.proname, p.proretset, p.prorettype::regtype::text,
                    coalesce(p.proallargtypes, p.proargtypes::oid[])::regtype[]::text[], p.proargnames, p.proargmodes::text
                FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace WHERE n.nspname = 'public' ORDER BY p.oid", c))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                {
                    var p = new Proc
                    {
                        Name = r.GetString(0), RetSet = r.GetBoolean(1), RetType = r.GetString(2), ArgTypes = r.GetFieldValue<string[]>(3),
                        ArgNames = r.IsDBNull(4) ? new string[0] : r.GetFieldValue<string[]>(4)
                    };
                    p.Modes = r.IsDBNull(5) ? p.ArgTypes.Select(_ => 'i').ToArray() : r.GetString(5).Trim('{', '}').Split(',').Select(m => m[0]).ToArray();
                    procs.TryAdd(p.Name, p);
                    if (p.Name.ToLowerInvariant() != p.Name) add(p.Name);
                }
            lock (lk) { Names = names; Exact = exact; Tables = tables; TextCols = text; Procs = procs; }
        }

        public static string Real(string n) => Exact.Contains(n) ? n : Names.TryGetValue(n, out var r) ? r : null;
    }

    /// <summary>Per-session values that the rewriting reads (@@ROWCOUNT, @@TRANCOUNT).</summary>
    class Ctx { public long RowCount; public int TranCount; public int Spid; }

    static class TSql
    {
        // T-SQL reserved words (never identifiers unbracketed) and other words kept as keywords unless the database has such a name
        static readonly HashSet<string> Hard = new(StringComparer.OrdinalIgnoreCase) {
            "ADD","ALL","ALTER","AND","ANY","AS","ASC","BETWEEN","BY","CASCADE","CASE","CHECK","COLLATE","COLUMN","CONSTRAINT","CREATE",
            "CROSS","CURRENT_DATE","CURRENT_TIME","CURRENT_TIMESTAMP","CURRENT_USER","DEFAULT","DELETE","DESC","DISTINCT","DROP","ELSE",
            "END","ESCAPE","EXCEPT","EXISTS","FOREIGN","FROM","FULL","GROUP","HAVING","IN","INDEX","INNER","INSERT","INTERSECT","INTO",
            "IS","JOIN","KEY","LEFT","LIKE","NOT","NULL","ON","OR","ORDER","OUTER","OVER","PERCENT","PRIMARY","REFERENCES","RIGHT","SELECT",
            "SESSION_USER","SET","SOME","TABLE","THEN","TO","TOP","TRUNCATE","UNION","UNIQUE","UPDATE","VALUES","VIEW","WHEN","WHERE","WITH",
            "IF","ELSE","TRAN","TRANSACTION","BEGIN","COMMIT","ROLLBACK","CONVERT","IDENTITY","NULLIF","COALESCE","USER","CAST" };
        static readonly HashSet<string> Soft = new(StringComparer.OrdinalIgnoreCase) {
            "TRUE","FALSE","LIMIT","OFFSET","ROWS","ROW","FETCH","NEXT","ONLY","FIRST","LAST","NULLS","PRECEDING","FOLLOWING","UNBOUNDED",
            "CURRENT","RANGE","PARTITION","INTERVAL","TIES","ILIKE","SIMILAR","NATURAL","USING","RETURNING","TEMP","TEMPORARY","LOCALTIMESTAMP",
            "ARRAY","LATERAL","FILTER","WITHIN","OUTPUT","ZONE","TIME","AT","VARYING","PRECISION","DOUBLE","CHARACTER" };
        static readonly HashSet<string> Types = new(StringComparer.OrdinalIgnoreCase) {
            "int","integer","bigint","smallint","tinyint","bit","decimal","numeric","money","smallmoney","float","real","date","datetime",
            "datetime2","smalldatetime","datetimeoffset","time","char","varchar","nchar","nvarchar","text","ntext","binary","varbinary",
            "image","uniqueidentifier","xml","sql_variant","boolean","timestamp","double" };
        static readonly HashSet<string> Hints = new(StringComparer.OrdinalIgnoreCase) {
            "NOLOCK","READUNCOMMITTED","UPDLOCK","ROWLOCK","HOLDLOCK","READPAST","TABLOCK","TABLOCKX","PAGLOCK","XLOCK","NOWAIT","READCOMMITTED","SERIALIZABLE","REPEATABLEREAD" };

        public static List<Tok> Lex(string s)
        {
            var l = new List<Tok>(); int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i]; int st = i;
                if (char.IsWhiteSpace(c)) { while (i < n && char.IsWhiteSpace(s[i])) i++; l.Add(new Tok { Kind = K.Ws, Text = s[st..i] }); }
                else if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; l.Add(new Tok { Kind = K.Ws, Text = " " }); }
                else if (c == '/' && i + 1 < n && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2); i = e < 0 ? n : e + 2; l.Add(new Tok { Kind = K.Ws, Text = " " }); }
                else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\''))
                {
                    if (c != '\'') i++;
                    var sb = new StringBuilder(); i++;
                    while (i < n) { if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; } sb.Append(s[i++]); }
                    l.Add(new Tok { Kind = K.Str, Text = sb.ToString() });
                }
                else if (c == '[' || c == '"')
                {
                    char e = c == '[' ? ']' : '"'; var sb = new StringBuilder(); i++;
                    while (i < n) { if (s[i] == e) { if (i + 1 < n && s[i + 1] == e) { sb.Append(e); i += 2; continue; } i++; break; } sb.Append(s[i++]); }
                    l.Add(new Tok { Kind = K.QIdent, Text = sb.ToString() });
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
                {
                    if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X')) { i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++; }
                    else
                    {
                        while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                        if (i + 1 < n && (s[i] == 'e' || s[i] == 'E') && (char.IsDigit(s[i + 1]) || s[i + 1] == '-' || s[i + 1] == '+')) { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                    }
                    l.Add(new Tok { Kind = K.Num, Text = s[st..i] });
                }
                else if (c == '@')
                {
                    bool sys = i + 1 < n && s[i + 1] == '@'; i += sys ? 2 : 1;
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$' || s[i] == '@')) i++;
                    l.Add(new Tok { Kind = sys ? K.Sys : K.Param, Text = s[st..i] });
                }
                else if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$')) i++;
                    l.Add(new Tok { Kind = K.Word, Text = s[st..i] });
                }
                else
                {
                    string two = i + 1 < n ? s.Substring(i, 2) : "";
                    if (two is "<=" or ">=" or "<>" or "!=" or "!<" or "!>" or "::" or "||") i += 2; else i++;
                    l.Add(new Tok { Kind = K.Punct, Text = s[st..i] });
                }
            }
            return l;
        }

        static readonly string[] Starters = { "SELECT", "INSERT", "UPDATE", "DELETE", "BEGIN", "COMMIT", "ROLLBACK", "SAVE", "SET", "IF", "DECLARE",
            "PRINT", "EXEC", "EXECUTE", "TRUNCATE", "CREATE", "ALTER", "DROP", "USE", "BACKUP", "MERGE", "GO" };

        /// <summary>Splits a batch into statements: at ';' and where a new statement plainly begins.</summary>
        public static List<List<Tok>> Split(List<Tok> toks)
        {
            var res = new List<List<Tok>>(); var cur = new List<Tok>(); int depth = 0; Tok prev = null, first = null; bool values = false, hasSet = false;
            void flush() { if (cur.Any(t => t.Kind != K.Ws)) res.Add(cur); cur = new List<Tok>(); prev = first = null; values = hasSet = false; }
            foreach (var t in toks)
            {
                if (t.Kind == K.Punct && t.Text == ";" && depth == 0) { flush(); continue; }
                if (depth == 0 && t.Kind == K.Word && first != null && Starters.Contains(t.Text.ToUpperInvariant()) && !Continues(t, prev, first, values, hasSet)) flush();
                if (t.Kind == K.Punct && t.Text == "(") depth++;
                if (t.Kind == K.Punct && t.Text == ")") depth--;
                if (t.Kind != K.Ws)
                {
                    if (first == null) first = t;
                    if (depth == 0 && t.Is("VALUES")) values = true;
                    if (depth == 0 && t.Is("SET")) hasSet = true;
                    prev = t;
                }
                cur.Add(t);
            }
            flush();
            return res;
        }

        static bool Continues(Tok t, Tok prev, Tok first, bool values, bool hasSet)
        {
            string w = t.Text.ToUpperInvariant(), f = first.Text.ToUpperInvariant(), p = prev?.Text.ToUpperInvariant();
            if (f is "CREATE" or "ALTER" or "DROP" or "DECLARE" or "IF" or "WITH") return w != "CREATE" && w != "ALTER" && w != "DROP";
            if (p is "ON" or "FOR" or "INSTEAD" or "OF" or "AFTER") return true;
            switch (w)
            {
                case "SELECT": return p is "UNION" or "ALL" or "EXCEPT" or "INTERSECT" or "(" || (f == "INSERT" && !values);
                case "SET": return f == "UPDATE" && !hasSet;
                default: return false;
            }
        }

        /// <summary>Rewrites one T-SQL statement (or a T-SQL fragment) into PostgreSQL; @names become $n in the order of prm.</summary>
        public static string Rewrite(List<Tok> toks, Ctx ctx, List<string> prm)
        {
            var rw = new Rw { T = toks.Where(t => t.Kind != K.Ws || t.Text.Length > 0).ToList(), Ctx = ctx, Prm = prm };
            rw.Ddl = rw.T.FirstOrDefault(t => t.Kind != K.Ws) is Tok f && (f.Is("CREATE") || f.Is("ALTER"));
            return rw.Emit(0, rw.T.Count, false);
        }

        public static string RewriteFragment(string s, Ctx ctx) => string.IsNullOrWhiteSpace(s) ? s : Rewrite(Lex(s), ctx, new List<string>());

        /// <summary>Maps a T-SQL type name (with its arguments, e.g. "(50)" or "(max)") to PostgreSQL's.</summary>
        public static string MapType(string name, string args)
        {
            string a = args?.Replace(" ", "") ?? "", n = name.ToLowerInvariant();
            bool max = a.Equals("(max)", StringComparison.OrdinalIgnoreCase);
            switch (n)
            {
                case "nvarchar": case "varchar": return max ? "text" : "varchar" + a;
                case "nchar": case "char": return a == "" ? "varchar" : "char" + a;
                case "ntext": case "text": case "sql_variant": return "text";
                case "datetime": case "smalldatetime": return "timestamp(3)";
                case "datetime2": return "timestamp" + a;
                case "datetimeoffset": return "timestamptz" + a;
                case "tinyint": return "smallint";
                case "bit": return "boolean";
                case "money": return "numeric(19,4)";
                case "smallmoney": return "numeric(10,4)";
                case "uniqueidentifier": return "uuid";
                case "image": case "varbinary": case "binary": return "bytea";
                case "float": return "double precision";
                default: return name + a;
            }
        }

        static readonly Dictionary<int, string> Styles = new()
        {
            [0] = "Mon DD YYYY HH12:MIAM", [100] = "Mon DD YYYY HH12:MIAM", [101] = "MM/DD/YYYY", [102] = "YYYY.MM.DD", [103] = "DD/MM/YYYY",
            [104] = "DD.MM.YYYY", [105] = "DD-MM-YYYY", [108] = "HH24:MI:SS", [8] = "HH24:MI:SS", [110] = "MM-DD-YYYY", [111] = "YYYY/MM/DD",
            [112] = "YYYYMMDD", [114] = "HH24:MI:SS:MS", [120] = "YYYY-MM-DD HH24:MI:SS", [20] = "YYYY-MM-DD HH24:MI:SS",
            [121] = "YYYY-MM-DD HH24:MI:SS.MS", [21] = "YYYY-MM-DD HH24:MI:SS.MS", [23] = "YYYY-MM-DD", [126] = "YYYY-MM-DD\"T\"HH24:MI:SS.MS",
            [127] = "YYYY-MM-DD\"T\"HH24:MI:SS.MS"
        };

        class Rw
        {
            public List<Tok> T; public Ctx Ctx; public List<string> Prm; public bool Ddl;
            readonly Dictionary<string, string> aliases = new(StringComparer.OrdinalIgnoreCase);

            int Sig(int i, int end) { while (i < end && T[i].Kind == K.Ws) i++; return i; }
            int PrevSig(int i) { i--; while (i >= 0 && T[i].Kind == K.Ws) i--; return i; }
            Tok At(int i) => i >= 0 && i < T.Count ? T[i] : null;
            int Match(int i) { int d = 0; for (int j = i; j < T.Count; j++) { if (T[j].Is("(")) d++; else if (T[j].Is(")") && --d == 0) return j; } return T.Count - 1; }
            List<(int a, int b)> Args(int open, int close)
            {
                var r = new List<(int, int)>(); int d = 0, st = open + 1;
                for (int j = open + 1; j < close; j++)
                {
                    if (T[j].Is("(")) d++; else if (T[j].Is(")")) d--;
                    else if (d == 0 && T[j].Is(",")) { r.Add((st, j)); st = j + 1; }
                }
                r.Add((st, close)); return r;
            }
            string Raw(int a, int b) => string.Concat(T.Skip(a).Take(b - a).Select(t => t.Text)).Trim();

            string Quote(string name)
            {
                string real = Schema.Real(name);
                if (real == null) { if (!aliases.TryGetValue(name, out real)) aliases[name] = real = name; }
                return "\"" + real.Replace("\"", "\"\"") + "\"";
            }

            bool IsTextCol(int i)
            {
                var t = At(i); return t != null && t.IsName && Schema.TextCols.Contains(t.Text);
            }
            static bool IsCmp(Tok t) => t != null && t.Kind == K.Punct && t.Text is "=" or "<>" or "!=" or "<" or ">" or "<=" or ">=";

            // type at [a,b): name and optional (args)
            string TypeAt(int a, int b)
            {
                a = Sig(a, b); if (a >= b) return "";
                int j = Sig(a + 1, b);
                string args = j < b && T[j].Is("(") ? Raw(j, Match(j) + 1) : "";
                string name = T[a].Text;
                if (name.Equals("double", StringComparison.OrdinalIgnoreCase) || name.Equals("character", StringComparison.OrdinalIgnoreCase)) return Raw(a, b);
                return MapType(name, args);
            }

            public string Emit(int a, int b, bool quoteNums)
            {
                var sb = new StringBuilder(); string limit = null;
                for (int i = a; i < b; i++)
                {
                    var t = T[i]; int nx = Sig(i + 1, b); var next = At(nx); int pv = PrevSig(i); var prev = pv >= a ? T[pv] : null;
                    switch (t.Kind)
                    {
                        case K.Ws: sb.Append(t.Text); continue;
                        case K.Str:
                            if (prev != null && prev.Is("AS")) sb.Append(Quote(t.Text));
                            else sb.Append('\'').Append(t.Text.Replace("'", "''")).Append('\'');
                            continue;
                        case K.Num:
                            {
                                // Unlike SQL Server, which converts a varchar column to int when
                                // it is compared with an int, a number compared with a known text
                                // column is quoted here, so the comparison is done as text. With a
                                // column holding '010', the test col = 10 is true in SQL Server
                                // but false here.
                                bool q = quoteNums || (IsCmp(prev) && IsTextCol(PrevSig(pv))) || (IsCmp(next) && IsTextCol(Sig(nx + 1, b)));
                                if (t.Text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) sb.Append("'\\x").Append(t.Text[2..]).Append("'::bytea");
                                else sb.Append(q ? "'" + t.Text + "'" : t.Text);
                                continue;
                            }
                        case K.Param:
                            {
                                string n = t.Text.Substring(1);
                                int k = Prm.FindIndex(p => string.Equals(p, n, StringComparison.OrdinalIgnoreCase));
                                if (k < 0) { Prm.Add(n); k = Prm.Count - 1; }
                                sb.Append('$').Append(k + 1);
                                continue;
                            }
                        // Unlike SQL Server, system variables become fixed text when the statement
                        // is rewritten. @@ROWCOUNT and @@TRANCOUNT take the Ctx values of that
                        // moment, @@ERROR is always 0 and @@VERSION is a fixed string. Any other
                        // @@ name throws NotSupportedException, where SQL Server defines many
                        // more.
                        case K.Sys:
                            sb.Append(t.Text.ToUpperInvariant() switch
                            {
                                "@@IDENTITY" => "scope_identity()", "@@ROWCOUNT" => Ctx.RowCount.ToString(), "@@TRANCOUNT" => Ctx.TranCount.ToString(),
                                "@@ERROR" => "0", "@@SPID" => Ctx.Spid.ToString(), "@@VERSION" => "'Microsoft SQL Server stand-in over PostgreSQL'",
                                _ => throw new NotSupportedException(t.Text)
                            });
                            continue;
                        case K.QIdent:
                            if (t.Text.Equals("dbo", StringComparison.OrdinalIgnoreCase) && next != null && next.Is(".")) { i = nx; continue; }
                            sb.Append(Quote(t.Text));
                            continue;
                        case K.Punct:
                            if (t.Text == "(")
                            {
                                int j = Math.Min(Match(i), b - 1);
                                int q = PrevSig(pv); if (At(q) != null && At(q).Is("NOT")) q = PrevSig(q);
                                // This has the same effect as for comparisons: numbers in an IN or
                                // NOT IN list after a known text column are quoted, so matching is
                                // done on text rather than on converted numbers as in SQL Server.
                                bool inList = prev != null && prev.Is("IN") && IsTextCol(q);
                                sb.Append('(').Append(Emit(i + 1, j, inList)).Append(')');
                                i = j; continue;
                            }
                            sb.Append(t.Text);
                            continue;
                    }
                    // words
                    string w = t.Text, u = w.ToUpperInvariant();
                    bool call = next != null && next.Is("(");
                    if (u == "DBO" && next != null && next.Is(".")) { i = nx; continue; }
                    // Table hints such as NOLOCK or UPDLOCK are dropped, in both the WITH (...)
                    // form and the older bare form, so none of the locking or isolation behaviour
                    // SQL Server gives them takes place.
                    if (u == "WITH" && call && Args(nx, Match(nx)).All(r => Sig(r.a, r.b) < r.b && Hints.Contains(T[Sig(r.a, r.b)].Text)))
                    { i = Match(nx); continue; }
                    if (call && Sig(nx + 1, b) is int h && At(h) != null && Hints.Contains(At(h).Text) && At(Sig(h + 1, b)) is Tok c && c.Is(")"))
                    { sb.Append(Quote(w)); i = Sig(h + 1, b); continue; } // old-style table hint: t (NOLOCK)
                    if (u == "TOP" && prev != null && (prev.Is("SELECT") || prev.Is("DISTINCT") || prev.Is("ALL")))
                    {
                        if (next == null) { sb.Append(w); continue; }
                        if (next.Is("(")) { int j = Match(nx); limit = Emit(nx + 1, j, false); i = j; }
                        else { limit = next.Text; i = nx; }
                        // Unlike SQL Server, PERCENT and WITH TIES are skipped without effect. TOP
                        // 10 PERCENT returns at most 10 rows, and rows tied with the last one are
                        // not added.
                        int k = Sig(i + 1, b); if (At(k) != null && At(k).Is("PERCENT")) i = k;
                        k = Sig(i + 1, b); if (At(k) != null && At(k).Is("WITH") && At(Sig(k + 1, b)) is Tok ties && ties.Is("TIES")) i = Sig(k + 1, b);
                        continue;
                    }
                    if (call)
                    {
                        int j = Match(nx); var args = Args(nx, j);
                        switch (u)
                        {
                            case "CAST":
                                {
                                    int asAt = -1, d = 0;
                                    for (int x = nx + 1; x < j; x++) { if (T[x].Is("(")) d++; else if (T[x].Is(")")) d--; else if (d == 0 && T[x].Is("AS")) asAt = x; }
                                    if (asAt < 0) break;
                                    sb.Append("CAST(").Append(Emit(nx + 1, asAt, false)).Append(" AS ").Append(TypeAt(asAt + 1, j)).Append(')');
                                    i = j; continue;
                                }
                            case "CONVERT":
                                {
                                    if (args.Count < 2) break;
                                    string type = TypeAt(args[0].a, args[0].b), expr = Emit(args[1].a, args[1].b, false);
                                    string style = args.Count > 2 ? Raw(args[2].a, args[2].b) : null;
                                    // A CONVERT style that is missing from Styles, or that targets
                                    // a type other than char, varchar or text, is ignored and the
                                    // value is plainly cast. SQL Server would format the value
                                    // with that style.
                                    if (style != null && int.TryParse(style, out int st) && Styles.TryGetValue(st, out var fmt) && (type.StartsWith("varchar") || type.StartsWith("char") || type == "text"))
                                        sb.Append("CAST(to_char((").Append(expr).Append(")::timestamp, '").Append(fmt.Replace("'", "''")).Append("') AS ").Append(type).Append(')');
                                    else sb.Append("CAST(").Append(expr).Append(" AS ").Append(type).Append(')');
                                    i = j; continue;
                                }
                            case "COUNT":
                            case "COUNT_BIG":
                                {
                                    bool over = At(Sig(j + 1, b)) is Tok o && o.Is("OVER");
                                    string inner = "COUNT(" + Emit(nx + 1, j, false) + ")";
                                    sb.Append(over || u == "COUNT_BIG" ? inner : "CAST(" + inner + " AS int)");
                                    i = j; continue;
                                }
                            case "DATEDIFF": case "DATEADD": case "DATEPART": case "DATENAME":
                                {
                                    var part = Raw(args[0].a, args[0].b).Trim('\'', '"', '[', ']');
                                    // DATENAME is sent as datepart, so it returns a number where
                                    // SQL Server returns a name. For example, the month part of a
                                    // March date gives 3 here instead of 'March'.
                                    sb.Append(u == "DATENAME" ? "datepart" : u.ToLowerInvariant()).Append("('").Append(part).Append("',").Append(Emit(args[0].b + 1, j, false)).Append(')');
                                    i = j; continue;
                                }
                            case "IDENTITY":
                                sb.Append("GENERATED BY DEFAULT AS IDENTITY"); i = j; continue;
                        }
                    }
                    if (u == "IDENTITY" && Ddl) { sb.Append("GENERATED BY DEFAULT AS IDENTITY"); continue; }
                    if (Ddl && Types.Contains(w) && prev != null && (prev.IsName && !Hard.Contains(prev.Text) || prev.Is("COLUMN")))
                    {
                        int end = call ? Match(nx) : i;
                        sb.Append(TypeAt(i, end + 1)); i = end; continue;
                    }
                    if (Hard.Contains(w) || (Soft.Contains(w) && Schema.Real(w) == null)) { sb.Append(w); continue; }
                    if (call && !Schema.Tables.Contains(w) && !(prev != null && (prev.Is("INTO") || prev.Is("TABLE") || prev.Is("UPDATE") || prev.Is("JOIN") || prev.Is("FROM"))))
                    {
                        sb.Append(Schema.Procs.ContainsKey(w) && Schema.Procs[w].Name is string pn && pn.ToLowerInvariant() != pn ? "\"" + pn + "\"" : w);
                        continue;
                    }
                    sb.Append(Quote(w));
                }
                if (limit != null) sb.Append(" LIMIT ").Append(limit);
                return sb.ToString();
            }
        }
    }
}
