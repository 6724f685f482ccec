// Stand-in for the app's backend servers: saved birth records and their groups (bd/...), sync,
// linked accounts of other apps (apps/...) and astro bio-data profiles.
using Newtonsoft.Json.Linq;

namespace torsaTro.Server
{
    static class BirthData
    {
        // Record status as the app uses it: 0 new, 1 edited, 2 deleted (awaiting confirmation on
        // other devices), 3 deletion confirmed (removed silently), 5 restored copy.
        static readonly List<(string AppName, string publickey)> Apps = new()
        {
            ("Horoscope App", "HORO"), ("Numerology App", "NUM"), ("Astro App", "ASTRO"),
        };

        public static void Register(StandInServer srv, Store st)
        {
            // First run: {"Groups","linkedAccount","AllTorsatro"}, each JSON text.
            srv.Add("bd/getAllBdandGroup", r =>
            {
                lock (st.Sync)
                {
                    var u = st.Caller(r.Obj);
                    if (u == null) return Reply.Error("Invalid User");
                    return Reply.Json(Bundle(st, u, DateTime.MinValue));
                }
            });

            srv.Add("bd/getCat", r =>
            {
                lock (st.Sync)
                {
                    var u = st.Caller(r.Obj);
                    if (u == null) return Reply.Error("Invalid User");
                    return Reply.Json(GroupsOf(st, u.Userid));
                }
            });

            srv.Add("bd/addcat", r =>
            {
                string name = (r.Q("newcat") ?? "").Trim();
                lock (st.Sync)
                {
                    var u = st.Caller(r.Obj);
                    if (u == null) return Reply.Error("Invalid User");
                    if (name.Length == 0) return Reply.Error("Group name required");
                    if (st.Groups.Any(g => g.userid == u.Userid && g.catname.Equals(name, StringComparison.OrdinalIgnoreCase)))
                        return Reply.Error("Group already exists");
                    st.AddGroup(u.Userid, name);
                    return Reply.Json(GroupsOf(st, u.Userid));
                }
            });

            // PopupSaveFolder rename: tests for "Successfull" in the raw text.
            srv.Add("bd/editcat", r =>
            {
                string newName = (r.Q("newcatname") ?? "").Trim(), old = r.Q("oldcat");
                lock (st.Sync)
                {
                    var u = st.Caller(r.Obj);
                    if (u == null) return Reply.Error("Invalid User");
                    var g = st.Groups.FirstOrDefault(x => x.userid == u.Userid && x.catname == old);
                    if (g == null) return Reply.Error("Group not found");
                    if (newName.Length == 0) return Reply.Error("Group name required");
                    g.catname = newName;
                    return Reply.Text("Successfull");
                }
            });

            // PopupSaveFolder delete: tests for "Successful"; the group's records are deleted too.
            srv.Add("bd/delgroup", r =>
            {
                string name = r.Q("catname");
                lock (st.Sync)
                {
                    var u = st.Caller(r.Obj);
                    if (u == null) return Reply.Error("Invalid User");
                    var g = st.Groups.FirstOrDefault(x => x.userid == u.Userid && x.catname == name);
                    if (g == null) return Reply.Error("Group not found");
                    if (st.Groups.Count(x => x.userid == u.Userid) <= 1) return Reply.Error("Atleast one Group should be available");
                    st.Groups.Remove(g);
                    foreach (var rec in st.Records.Values.Where(x => x.Userid == u.Userid && x.Data.S("catid") == g.catid))
                        Touch(rec, 2);
                    return Reply.Text("Successfull");
                }
            });

            // PopupBD save / popQuickKundli notes: one torsatro; success is any text not starting
            // with "{" (ApiService.chkErrstatus).
            srv.Add("bd/saveupdate", r =>
            {
                var b = r.Obj;
                lock (st.Sync)
                {
                    var err = Save(st, b, b.I("status"));
                    return err == null ? Reply.Text("Successfull") : Reply.Error(err);
                }
            });

            srv.Add("bd/editStatus", r =>
            {
                var b = r.Obj;
                lock (st.Sync)
                {
                    var u = st.Caller(b);
                    if (u == null) return Reply.Error("Invalid User");
                    if (st.Records.TryGetValue(b.S("torsatroId") ?? "", out var rec))
                    {
                        if (!st.Family(u.Userid).Contains(rec.Userid)) return Reply.Error("Not allowed");
                        Touch(rec, b.I("status", 2));
                    }
                    return Reply.Text("Successfull");
                }
            });

            // openTorsatro sync: body = [JSON(changed records), JSON(user)]; reply = ["Success",
            // JSON{"Groups","linkedAccount","AllTorsatro"}] with the records changed on the
            // server since the user's lastSyncedDate.
            srv.Add("bd/synclocalData", r =>
            {
                string[] parts;
                try { parts = r.Json?.ToObject<string[]>(); } catch { parts = null; }
                if (parts == null || parts.Length < 2) return Reply.Error("Expected [records, user]");
                JObject user; JArray recs;
                try { user = JObject.Parse(parts[1]); recs = JArray.Parse(string.IsNullOrEmpty(parts[0]) ? "[]" : parts[0]); }
                catch { return Reply.Error("Invalid sync data"); }
                lock (st.Sync)
                {
                    var u = st.Caller(user);
                    if (u == null) return Reply.Error("Invalid User");
                    var since = user.D("lastSyncedDate");
                    var sent = new HashSet<string>();
                    foreach (var rec in recs.OfType<JObject>())
                    {
                        if (Save(st, rec, rec.I("status")) == null) sent.Add(rec.S("torsatroId"));
                    }
                    var bundle = Bundle(st, u, since, sent);
                    u.LastSynced = Store.Now();
                    return Reply.Json(new[] { "Success", Reply.Ser(bundle) });
                }
            });

            // deleteConfirmation: confirm makes the deletion final (status 3); restore brings the
            // records back (status 1). Plain "Successfull" for clsApi.chkErrstatus.
            srv.Add("bd/confirmDelete", r => SetStatus(st, r, 3));
            srv.Add("bd/restoreBD", r => SetStatus(st, r, 1));

            // Legacy sync routes of clsGen / UpdateView / bdList.
            srv.Add("bd/getall", r =>
            {
                lock (st.Sync)
                {
                    var u = st.Caller(r.Obj);
                    if (u == null) return Reply.Json(new object[0]);
                    return Reply.Json(st.Records.Values.Where(x => x.Userid == u.Userid && x.Status != 3).Select(x => x.Data).ToList());
                }
            });
            srv.Add("bd/syncManually", r => SaveList(st, r));
            srv.Add("bd/Syncupdate", r => SaveList(st, r));
            srv.Add("bd/DelMultiple", r =>
            {
                var items = (r.Json as JArray)?.OfType<JObject>().ToList() ?? new List<JObject>();
                lock (st.Sync)
                {
                    string userid = null;
                    foreach (var it in items)
                    {
                        string id = it.S("Id") ?? it.S("torsatroId");
                        userid ??= it.S("Userid");
                        if (id != null && st.Records.TryGetValue(id, out var rec) && rec.Userid == it.S("Userid"))
                            Touch(rec, it.I("status") == 2 ? 3 : 1);
                    }
                    return Reply.Json(st.Records.Values.Where(x => x.Userid == userid && x.Status != 3).Select(x => x.Data).ToList());
                }
            });

            // Linked accounts. GET apps/AppsandAccounts?userid= -> [JSON(apps), JSON(links)].
            srv.Add("apps/AppsandAccounts", r =>
            {
                string userid = r.Q("userid");
                lock (st.Sync)
                {
                    var links = st.Links.Where(l => l.Owner == userid).Select(l => l.ToJson()).ToList();
                    return Reply.Json(new[] { Reply.Ser(AppList()), Reply.Ser(links) });
                }
            });

            // popupAppAccount.getAllApps posts to the catalogue host's root.
            srv.Add("", r => Reply.Json(AppList()));
            srv.Add("apps/getall", r => Reply.Json(AppList()));

            // apps/linkApp?userid=: body linkedAccounts {AppName, publickey, Token, email}. The
            // other account must exist with that e-mail (or user id) and token.
            srv.Add("apps/linkApp", r =>
            {
                var b = r.Obj;
                string owner = r.Q("userid");
                lock (st.Sync)
                {
                    if (st.ById(owner) == null) return Reply.Json("Unable to Find your account");
                    string who = b.S("email") ?? b.S("userid");
                    var other = st.ByEmail(who) ?? st.ById(who);
                    if (other == null || other.Token != b.S("Token"))
                        return Reply.Json("Unable to Find an account with this Email and Token");
                    if (other.Userid == owner) return Reply.Json(new[] { "Error", "An account cannot be linked to itself" });
                    var link = st.Links.FirstOrDefault(l => l.Owner == owner && l.userid == other.Userid);
                    if (link == null)
                    {
                        link = new Link { Owner = owner, userid = other.Userid };
                        st.Links.Add(link);
                    }
                    link.AppName = b.S("AppName") ?? "Unnamed App";
                    link.publickey = b.S("publickey");
                    link.appkey = b.S("appkey");
                    link.Token = other.Token;
                    link.email = other.Email;
                    link.linkDate = Store.Now();
                    var links = st.Links.Where(l => l.Owner == owner).Select(l => l.ToJson()).ToList();
                    return Reply.Json(new[] { "Success", Reply.Ser(links) });
                }
            });

            // Astro bio-data (marriage profiles). The save reply is shown raw in a toast.
            srv.Add("astrobiodata/save", r =>
            {
                var b = r.Obj;
                lock (st.Sync)
                {
                    var u = st.Caller(b);
                    if (u == null) return Reply.Text("Invalid User");
                    string profile = b.S("ProfileName");
                    if (string.IsNullOrWhiteSpace(profile)) profile = b["personalprofile"] is JObject pp ? pp.S("Name") : null;
                    if (string.IsNullOrWhiteSpace(profile)) return Reply.Text("Profile Name Required");
                    b["ProfileName"] = profile;
                    b["Userid"] = u.Userid;
                    b["email"] = u.Email;
                    var old = st.BioData.FirstOrDefault(x => x.S("Userid") == u.Userid &&
                        ((b.I("id") > 0 && x.I("id") == b.I("id")) || x.S("ProfileName") == profile));
                    if (old != null) { b["id"] = old.I("id"); st.BioData[st.BioData.IndexOf(old)] = b; return Reply.Text("Profile " + profile + " Updated"); }
                    b["id"] = st.BioData.Count == 0 ? 1 : st.BioData.Max(x => x.I("id")) + 1;
                    st.BioData.Add(b);
                    return Reply.Text("Profile " + profile + " Saved");
                }
            });

            srv.Add("astrobiodata/getall", r =>
            {
                lock (st.Sync)
                {
                    var u = st.Caller(r.Obj);
                    if (u == null) return Reply.Json(new object[0]);
                    return Reply.Json(st.BioData.Where(x => x.S("Userid") == u.Userid).ToList());
                }
            });
        }

        static List<Dictionary<string, string>> AppList() =>
            Apps.Select(a => new Dictionary<string, string> { ["AppName"] = a.AppName, ["publickey"] = a.publickey }).ToList();

        static List<Dictionary<string, string>> GroupsOf(Store st, string userid)
        {
            var fam = st.Family(userid);
            return st.Groups.Where(g => fam.Contains(g.userid))
                .Select(g => new Dictionary<string, string> { ["userid"] = g.userid, ["catid"] = g.catid, ["catname"] = g.catname }).ToList();
        }

        static Dictionary<string, string> Bundle(Store st, User u, DateTime since, HashSet<string> skip = null)
        {
            var fam = st.Family(u.Userid);
            var recs = st.Records.Values
                .Where(x => fam.Contains(x.Userid) && x.Changed >= since && (skip == null || !skip.Contains(x.Id)))
                .Select(x => x.Data).ToList();
            return new Dictionary<string, string>
            {
                ["Groups"] = Reply.Ser(GroupsOf(st, u.Userid)),
                ["linkedAccount"] = Reply.Ser(st.Links.Where(l => l.Owner == u.Userid).Select(l => l.ToJson()).ToList()),
                ["AllTorsatro"] = Reply.Ser(recs),
            };
        }

        static void Touch(Record rec, int status)
        {
            rec.Status = status;
            rec.Changed = Store.Now();
            rec.Data["lastUpdatedt"] = rec.Changed;
        }

        /// <summary>Inserts or updates one record. The owner (Userid, with its Token) must be the
        /// caller or one of the accounts linked to it; the group must belong to the owner.</summary>
        static string Save(Store st, JObject b, int status)
        {
            string id = b.S("torsatroId");
            if (string.IsNullOrWhiteSpace(id)) return "torsatroId required";
            var owner = st.ById(b.S("Userid"));
            if (owner == null) return "Invalid User";
            string token = b.S("Token");
            bool ok = token == owner.Token || st.Links.Any(l => l.userid == owner.Userid && st.ById(l.Owner)?.Token == token);
            if (!ok) return "Invalid Token";
            string catid = b.S("catid");
            if (catid != null && !st.Groups.Any(g => g.catid == catid && g.userid == owner.Userid))
                return "Group not found";
            if (st.Records.TryGetValue(id, out var old) && old.Userid != owner.Userid) return "Not allowed";
            // Of two copies the newer by its lastUpdatedt is kept (the sync then sends it back).
            if (old != null && old.Data.D("lastUpdatedt") > b.D("lastUpdatedt")) return "A newer copy is held";
            var data = (JObject)b.DeepClone();
            data["Token"] = owner.Token;
            data["status"] = status;
            var rec = old ?? new Record();
            rec.Data = data;
            rec.Changed = Store.Now();
            st.Records[id] = rec;
            return null;
        }

        static Reply SetStatus(Store st, Req r, int status)
        {
            var items = (r.Json as JArray)?.OfType<JObject>().ToList();
            if (items == null) return Reply.Error("Expected a list of records");
            lock (st.Sync)
            {
                foreach (var it in items)
                    if (st.Records.TryGetValue(it.S("torsatroId") ?? "", out var rec)) Touch(rec, status);
            }
            return Reply.Text("Successfull");
        }

        static Reply SaveList(Store st, Req r)
        {
            var items = (r.Json as JArray)?.OfType<JObject>().ToList();
            if (items == null) return Reply.Error("Expected a list of records");
            lock (st.Sync)
            {
                foreach (var it in items)
                {
                    var err = Save(st, it, it.I("status"));
                    if (err != null) return Reply.Error(err);
                }
            }
            return Reply.Text("Successfull");
        }
    }
}
