// Stand-in for the app's backend servers: accounts (trial, login, register, passwords,
// exception log), subscriptions and orders, first-run data, messages and paid questions.
using Newtonsoft.Json.Linq;

namespace torsaTro.Server
{
    static class Accounts
    {
        public static void Register(StandInServer srv, Store st)
        {
            // App.CheckTimePeriod: the trial without login is never granted.
            srv.Add("loginregister/TrialMode", r => Reply.Text("Login Mandatory"));

            srv.Add("loginregister/login", r => Login(r, st));
            srv.Add("loginregister/register", r => RegisterUser(r, st));

            // ForgetPassword.ValidateUser: registered iff the text contains "true".
            srv.Add("loginregister/chkuser", r =>
            {
                lock (st.Sync) return Reply.Text(st.ByEmail(r.Obj.Mail()) != null ? "true" : "false");
            });

            // SetNewPassword (Email + new password, after the app's own OTP check) and userProfile
            // (the stored user with a new password). Both test for "Successfull" without the
            // first-letter rule.
            srv.Add("loginregister/changepass", r =>
            {
                var b = r.Obj;
                string pass = b.S("password");
                lock (st.Sync)
                {
                    var u = st.ByEmail(b.Mail()) ?? st.ById(b.S("Userid"));
                    if (u == null) return Reply.Text("User Not Found");
                    if (string.IsNullOrEmpty(pass)) return Reply.Text("Password Required");
                    u.Password = pass;
                    return Reply.Text("Successfull");
                }
            });

            // clsApi.ChangeLoginSession: the reply is ignored; the report is kept.
            srv.Add("loginregister/SaveException", r =>
            {
                lock (st.Sync) st.ExceptionLog.Add(r.Obj);
                return Reply.Text("Saved");
            });

            srv.Add("subscription/getSubscriptionDetails", r =>
            {
                lock (st.Sync)
                {
                    var u = st.Caller(r.Obj);
                    var res = new Dictionary<string, string>
                    {
                        ["AllOrders"] = Reply.Ser(u == null ? new List<object>() : st.OrdersOf(u).Select(o => o.ToJson()).ToList()),
                        ["AllPlans"] = Reply.Ser(st.Plans),
                    };
                    if (u == null) res["Message"] = "Invalid User";
                    return Reply.Json(res);
                }
            });

            // planExpired: a request for a plan. It is recorded as an unpaid order; the reply
            // carries the order id for the support message.
            srv.Add("subscription/subscriptionRequest", r =>
            {
                var b = r.Obj;
                lock (st.Sync)
                {
                    var p = st.PlanById(b.S("Plan_id"));
                    if (p == null) return Reply.Json(new[] { "Error", "Unknown plan" });
                    var u = st.ById(b.S("Userid")) ?? st.ByEmail(b.Mail()) ?? st.ByEmail(b.S("Userid"));
                    var ord = st.NewOrder(u, p, b.S("Name"), b.Mail(), b.S("Phone"), "Request");
                    return Reply.Json(new[] { "Success", ord.id.ToString() });
                }
            });

            // PaymentPage: no payment ever reaches this stand-in, so the order stays unpaid and
            // the reply says so (the app shows it in an alert).
            srv.Add("subscription/purchaseplan", r =>
            {
                var b = r.Obj;
                lock (st.Sync)
                {
                    var p = st.PlanById(b.S("Plan_id"));
                    if (p == null) return Reply.Json(new[] { "Error", "Unknown plan" });
                    var u = st.ById(b.S("Userid")) ?? st.ByEmail(b.Mail());
                    if (u == null) return Reply.Json(new[] { "Error", "Unknown user" });
                    var ord = st.NewOrder(u, p, b.S("Name"), b.Mail(), b.S("Phone"), "Online");
                    return Reply.Json(new[] { "Error", "Payment not received: order " + ord.id + " for the " + p.Plan_Name + " plan (" + p.Price + ") is pending" });
                }
            });

            srv.Add("gen/getFirstRunData", r => Reply.Json(new Dictionary<string, string>
            {
                ["Language"] = Languages.Json(),
                ["Wartime"] = Places.WartimeData(),
            }));

            srv.Add("gen/getupdateinfo", r => Reply.Json(new Dictionary<string, object>
            {
                ["UpdateLanguagetime"] = Languages.UpdatedAt,
                ["UpdateWartime"] = Places.WartimeUpdatedAt,
            }));

            // clsApi.authenticateApplication: a plain token; it starts with a digit so the app's
            // first-letter rule leaves it whole.
            srv.Add("auth/authapp", r =>
            {
                var b = r.Obj;
                if (string.IsNullOrEmpty(b.S("apiKey"))) return Reply.Error("apiKey required");
                return Reply.Text("0" + Store.NewToken());
            });

            // SendMessage: Convert.ToBoolean of the bare body.
            srv.Add("message/send", r =>
            {
                var b = r.Obj;
                if (string.IsNullOrWhiteSpace(b.S("msg")) || (string.IsNullOrWhiteSpace(b.Mail()) && string.IsNullOrWhiteSpace(b.S("uid"))))
                    return Reply.Text("false");
                lock (st.Sync)
                {
                    b["id"] = "M" + (st.Messages.Count + 1);
                    b["dt"] = Store.Now();
                    st.Messages.Add(b);
                }
                return Reply.Text("true");
            });

            // AskQuestions.loadprice: list price and offer price. The first question of a user
            // gets the larger discount.
            srv.Add("askQuestion/AskAmt", r =>
            {
                string uid = AnyString(r.Json, "uid", "Userid", "Item2", "Value");
                int asked;
                lock (st.Sync) asked = st.Questions.Count(q => uid != null && (q.S("uid") == uid));
                return Reply.Json(new Dictionary<string, string> { ["AskAmnt"] = "500", ["DiscountAmnt"] = asked == 0 ? "400" : "450" });
            });

            // A paid question (clsAskQuestion) as the payment step would upload it. It stays
            // "Awaiting Payment": no payment reaches this stand-in.
            srv.Add("askQuestion/save", r =>
            {
                var b = r.Obj;
                if (string.IsNullOrWhiteSpace(b.S("msg")) && string.IsNullOrWhiteSpace(b.S("qid")))
                    return Reply.Error("Question required");
                lock (st.Sync)
                {
                    b["srno"] = "Q" + (st.Questions.Count + 1);
                    b["status"] = "Awaiting Payment";
                    b["dt"] = Store.Now();
                    st.Questions.Add(b);
                    return Reply.Json(new Dictionary<string, string> { ["srno"] = b.S("srno"), ["status"] = "Awaiting Payment" });
                }
            });

            srv.Add("askQuestion/getall", r =>
            {
                string uid = r.Q("uid", null) ?? r.Obj.S("uid") ?? r.Obj.S("Userid");
                lock (st.Sync) return Reply.Json(st.Questions.Where(q => q.S("uid") == uid).ToList());
            });
        }

        static string AnyString(JToken t, params string[] keys)
        {
            if (t is JObject o)
                foreach (var k in keys) { var s = o.S(k); if (!string.IsNullOrEmpty(s)) return s; }
            return null;
        }

        /// <summary>loginuser: clsResponse {Response, Result}; Result is a JSON string[] of
        /// [user, languages, plans, orders], each itself JSON.</summary>
        static Reply Login(Req r, Store st)
        {
            var b = r.Obj;
            string email = b.Mail(), pass = b.S("password");
            lock (st.Sync)
            {
                var u = st.ByEmail(email);
                if (u == null) return Reply.Json(new Dictionary<string, string> { ["Response"] = "Error", ["Result"] = "User Not Registered" });
                if (u.Password != pass) return Reply.Json(new Dictionary<string, string> { ["Response"] = "Error", ["Result"] = "Invalid Password" });
                u.SessionId = Store.NewToken().Substring(0, 16);
                u.LastLogin = Store.Now();
                u.DeviceId = b.S("device_id") ?? u.DeviceId;
                u.DeviceName = b.S("device_name") ?? u.DeviceName;
                bool langs = !r.Q("returnLang").Equals("false", StringComparison.OrdinalIgnoreCase);
                var result = new[]
                {
                    Reply.Ser(u.ToJson()),
                    langs ? Languages.Json() : "[]",
                    Reply.Ser(st.Plans),
                    Reply.Ser(st.OrdersOf(u).Select(o => o.ToJson()).ToList()),
                };
                return Reply.Json(new Dictionary<string, string> { ["Response"] = "Success", ["Result"] = Reply.Ser(result) });
            }
        }

        /// <summary>Registration (for the app's registeruser page): body clsUserDetails {Name,
        /// Email, password, Phone}. Success: {"Response":"Success","Result":"&lt;user JSON&gt;"}
        /// (no Message key). Failure: {"Response":"Error","Result":msg,"Message":msg}, an error for
        /// both clsResponse readers and clsApi.chkErrstatus.</summary>
        static Reply RegisterUser(Req r, Store st)
        {
            var b = r.Obj;
            string email = b.Mail(), pass = b.S("password"), name = b.S("Name"), phone = b.S("Phone");
            string err = null;
            if (string.IsNullOrWhiteSpace(email) || !email.Contains('@') || !email.Contains('.')) err = "Enter a valid Email";
            else if (string.IsNullOrEmpty(pass) || pass.Length < 4) err = "Password must have at least 4 characters";
            else if (string.IsNullOrWhiteSpace(name)) err = "Enter Name";
            lock (st.Sync)
            {
                if (err == null && st.ByEmail(email) != null) err = "User Already Registered";
                if (err != null)
                    return Reply.Json(new Dictionary<string, string> { ["Response"] = "Error", ["Result"] = err, ["Message"] = err });
                var u = st.AddUser(name.Trim(), email, pass, phone);
                u.DeviceId = b.S("device_id");
                u.DeviceName = b.S("device_name");
                return Reply.Json(new Dictionary<string, string> { ["Response"] = "Success", ["Result"] = Reply.Ser(u.ToJson()) });
            }
        }
    }
}
