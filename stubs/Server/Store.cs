// Stand-in for the app's backend servers: the small in-memory store behind the account, birth
// record, group, linked-account, bio-data, message and question routes.
using Newtonsoft.Json.Linq;

namespace torsaTro.Server
{
    sealed class User
    {
        public string Userid, Token, Name, Email, Password, Phone, SessionId, DeviceId, DeviceName;
        public DateTime RegisterDate, LastLogin, LastSynced;

        /// <summary>The clsUserDetails shape the app deserialises (loginuser reads Token, Userid,
        /// email, sessionid, registerdate; userProfile compares password).</summary>
        public Dictionary<string, object> ToJson() => new Dictionary<string, object>
        {
            ["Name"] = Name, ["Email"] = Email, ["password"] = Password, ["Phone"] = Phone,
            ["Token"] = Token, ["Userid"] = Userid, ["email"] = Email,
            ["device_id"] = DeviceId, ["device_name"] = DeviceName, ["login_status"] = true,
            ["logindate"] = LastLogin, ["startdate"] = RegisterDate, ["registerdate"] = RegisterDate,
            ["lastSyncedDate"] = LastSynced, ["sessionid"] = SessionId, ["activation"] = true, ["blocked"] = false,
        };
    }

    sealed class Plan
    {
        public string Plan_Id, Plan_Name, Description, Img;
        public int Duration, Discount;
        public double Price;
        public bool Status = true;
    }

    sealed class Order
    {
        public int id;
        public string request_id, Plan_id, txn_id, payment_Mode, PaymentGateway, Plan_Name, Name, Email, Phone, Userid;
        public DateTime requesttime, Start_Date, End_Date;
        public bool Payment_Status;
        public double Amount;
        public int Duration;

        public Dictionary<string, object> ToJson() => new Dictionary<string, object>
        {
            ["id"] = id, ["request_id"] = request_id, ["Plan_id"] = Plan_id, ["txn_id"] = txn_id,
            ["payment_Mode"] = payment_Mode, ["requesttime"] = requesttime, ["PaymentGateway"] = PaymentGateway,
            ["Payment_Status"] = Payment_Status, ["Amount"] = Amount, ["Start_Date"] = Start_Date, ["End_Date"] = End_Date,
            ["Plan_Name"] = Plan_Name, ["Duration"] = Duration, ["Name"] = Name, ["Email"] = Email, ["Phone"] = Phone,
            ["Userid"] = Userid, ["email"] = Email,
        };
    }

    sealed class Group { public string userid, catid, catname; }

    sealed class Link
    {
        public string Owner, AppName, publickey, userid, appkey, Token, email;
        public DateTime linkDate;

        public Dictionary<string, object> ToJson() => new Dictionary<string, object>
        {
            ["AppName"] = AppName, ["publickey"] = publickey, ["userid"] = userid, ["appkey"] = appkey,
            ["Token"] = Token, ["linkDate"] = linkDate, ["email"] = email,
        };
    }

    /// <summary>A stored birth record (the app's torsatro JSON, kept field for field) and the
    /// server time of its last change, which the sync routes compare with lastSyncedDate.</summary>
    sealed class Record
    {
        public JObject Data;
        public DateTime Changed;
        public string Id => Data.S("torsatroId");
        public string Userid => Data.S("Userid");
        public int Status { get => Data.I("status"); set => Data["status"] = value; }
    }

    sealed class Store
    {
        public readonly object Sync = new object();
        public readonly List<User> Users = new List<User>();
        public readonly List<Plan> Plans = new List<Plan>
        {
            new Plan { Plan_Id = "P1", Plan_Name = "Monthly", Duration = 1, Price = 199, Discount = 0, Description = "All charts, predictions and numerology for one month", Img = "plan_monthly.png" },
            new Plan { Plan_Id = "P3", Plan_Name = "Quarterly", Duration = 3, Price = 499, Discount = 16, Description = "All charts, predictions and numerology for three months", Img = "plan_quarterly.png" },
            new Plan { Plan_Id = "P12", Plan_Name = "Yearly", Duration = 12, Price = 1499, Discount = 37, Description = "All charts, predictions and numerology for a year", Img = "plan_yearly.png" },
        };
        public readonly List<Order> Orders = new List<Order>();
        public readonly List<Group> Groups = new List<Group>();
        public readonly List<Link> Links = new List<Link>();
        public readonly Dictionary<string, Record> Records = new Dictionary<string, Record>();
        public readonly List<JObject> BioData = new List<JObject>();
        public readonly List<JObject> Messages = new List<JObject>();
        public readonly List<JObject> Questions = new List<JObject>();
        public readonly List<JObject> ExceptionLog = new List<JObject>();
        int nextUser = 1001, nextOrder = 5001, nextGroup = 1;

        public Store()
        {
            // One ready-made account so that a login works without registering first. It is
            // registered today, like any new account, so the app's 10-day trial rule applies.
            AddUser("Demo User", "demo@torsatro.example", "demo123", "9999900000");
        }

        public User AddUser(string name, string email, string password, string phone)
        {
            var u = new User
            {
                Userid = "U" + nextUser++, Token = NewToken(), Name = name, Email = email.Trim(), Password = password,
                Phone = phone, RegisterDate = DateTime.Today, LastSynced = DateTime.MinValue,
            };
            Users.Add(u);
            AddGroup(u.Userid, "TorsaTro");
            AddGroup(u.Userid, "Other");
            return u;
        }

        public Group AddGroup(string userid, string name)
        {
            var g = new Group { userid = userid, catid = "c" + nextGroup++, catname = name };
            Groups.Add(g);
            return g;
        }

        public static string NewToken() => Guid.NewGuid().ToString("N");

        public User ByEmail(string email) =>
            email == null ? null : Users.FirstOrDefault(u => u.Email.Equals(email.Trim(), StringComparison.OrdinalIgnoreCase));

        public User ById(string userid) => userid == null ? null : Users.FirstOrDefault(u => u.Userid == userid);

        /// <summary>The user a body speaks for: Userid (with a matching Token when one is sent),
        /// else the e-mail. Null when unknown or when the token does not match.</summary>
        public User Caller(JObject body)
        {
            var u = ById(body.S("Userid")) ?? ById(body.S("userid")) ?? ById(body.S("uid"));
            if (u == null) u = ByEmail(body.Mail());
            if (u == null) return null;
            string token = body.S("Token");
            if (!string.IsNullOrEmpty(token) && token != u.Token) return null;
            return u;
        }

        /// <summary>The accounts whose groups and records a user sees: the user, the accounts the
        /// user linked, and (for a linked account) the owners that linked it and their links.</summary>
        public List<string> Family(string userid)
        {
            var set = new List<string> { userid };
            var owners = Links.Where(l => l.userid == userid).Select(l => l.Owner).ToList();
            owners.Add(userid);
            foreach (var o in owners.Distinct())
            {
                if (!set.Contains(o)) set.Add(o);
                foreach (var l in Links.Where(l => l.Owner == o))
                    if (!set.Contains(l.userid)) set.Add(l.userid);
            }
            return set;
        }

        public Plan PlanById(string id) => Plans.FirstOrDefault(p => string.Equals(p.Plan_Id, id, StringComparison.OrdinalIgnoreCase));

        public List<Order> OrdersOf(User u) => Orders.Where(o => o.Userid == u.Userid).OrderBy(o => o.id).ToList();

        /// <summary>Records a request for a plan. Orders are never paid here: only the test hook
        /// MarkOrderPaid pays one. An unpaid order of the same plan is reused.</summary>
        public Order NewOrder(User u, Plan p, string name, string email, string phone, string mode)
        {
            var open = Orders.FirstOrDefault(o => u != null && o.Userid == u.Userid && o.Plan_id == p.Plan_Id && !o.Payment_Status);
            if (open != null) { open.requesttime = open.Start_Date = open.End_Date = Now(); return open; }
            var ord = new Order
            {
                id = nextOrder++, Plan_id = p.Plan_Id, Plan_Name = p.Plan_Name, Duration = p.Duration, Amount = p.Price,
                Name = name ?? u?.Name, Email = email ?? u?.Email, Phone = phone ?? u?.Phone, Userid = u?.Userid ?? email,
                requesttime = Now(), payment_Mode = mode, PaymentGateway = mode == "Online" ? "PayU" : null, Payment_Status = false,
            };
            // An unpaid order has not begun: it starts and ends on its request day.
            ord.Start_Date = ord.End_Date = ord.requesttime;
            ord.request_id = "REQ" + ord.id;
            Orders.Add(ord);
            return ord;
        }

        public void MarkOrderPaid(string email)
        {
            lock (Sync)
            {
                var u = ByEmail(email) ?? throw new InvalidOperationException("No user with e-mail " + email);
                var ord = OrdersOf(u).LastOrDefault() ?? throw new InvalidOperationException("User " + email + " has no order");
                ord.Payment_Status = true;
                ord.txn_id = "TEST" + ord.id;
                ord.Start_Date = DateTime.Today;
                ord.End_Date = DateTime.Today.AddMonths(Math.Max(1, ord.Duration));
            }
        }

        public static DateTime Now()
        {
            var n = DateTime.Now;
            return new DateTime(n.Year, n.Month, n.Day, n.Hour, n.Minute, n.Second, DateTimeKind.Unspecified);
        }
    }
}
