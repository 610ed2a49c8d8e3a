// Stand-in for the integration server's terminal requests ({base}terminals/{mid}/{tid}/...):
// transactions, their status, input and cancel, tab and tip completions, settlement and reports.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Mivolin.Stubs
{
    public partial class StandInServer
    {
        private static readonly string[] Services = { "transactions", "easyclaim", "healthpoint/claims", "healthpoint/cancellations" };

        private readonly List<SimulatedTransaction> _transactions = new List<SimulatedTransaction>();

        private SimulatedTransaction Find(string mid, string tid, string id)
        {
            return _transactions.FirstOrDefault(t => t.Mid == mid && t.Tid == tid && t.Id == id);
        }

        // Rest is the path after terminals/{mid}/{tid}; the key has already been checked.
        private Reply Terminal(string method, string mid, string tid, string[] rest, NameValueCollection fields)
        {
            var path = string.Join("/", rest);
            var folder = rest.Length == 2 ? rest[0] : "";
            if (method == "GET" && rest.Length == 0)
            {
                return Reply.Xml(new XElement("terminal", new XElement("name", "Stand-in terminal " + tid)));
            }
            if (method == "POST" && Services.Contains(path))
            {
                return StartTransaction(mid, tid, path, fields);
            }
            if (folder == "tabs" || folder == "tips")
            {
                return Completion(method, folder, Find(mid, tid, rest[1]), fields);
            }
            if (method == "POST" && path == "manualSettlement")
            {
                return Settle(mid, tid);
            }
            if (method == "GET" && folder == "reconciliationReports")
            {
                var dot = rest[1].LastIndexOf('.');
                var day = dot < 0 ? rest[1] : rest[1].Substring(0, dot);
                return Report(mid, tid, day, (fields["reportType"] ?? "").ToLowerInvariant(), dot < 0 ? "txt" : rest[1].Substring(dot + 1).ToLowerInvariant());
            }
            if (method == "GET" && rest.Length == 4 && path.StartsWith("healthpoint/reports/"))
            {
                return Report(mid, tid, rest[3], rest[2], "txt");
            }
            // {service}/{id}, {service}/{id}/input. The transaction is found by id alone, as the
            // client cancels and answers Healthpoint cancellations under healthpoint/claims.
            var input = rest.Length > 0 && rest[rest.Length - 1] == "input" ? 1 : 0;
            if (rest.Length < 2 + input || !Services.Contains(string.Join("/", rest.Take(rest.Length - 1 - input))))
            {
                return Reply.Text(404, "Nothing here");
            }
            var transaction = Find(mid, tid, rest[rest.Length - 1 - input]);
            if (input == 1 && method == "POST")
            {
                if (transaction == null || !transaction.QuestionOpen)
                {
                    return Reply.Text(410, "No question is open");
                }
                return transaction.Answer(fields["input"]) ? Reply.Text(200, "Answered") : Reply.Text(400, "Not an answer");
            }
            if (input == 1 || method != "GET" && method != "DELETE")
            {
                return Reply.Text(405, "Method not allowed");
            }
            if (transaction == null)
            {
                return Reply.Text(method == "GET" ? 404 : 410, "No such transaction");
            }
            if (method == "GET")
            {
                transaction.Poll();
                return Reply.Xml(transaction.ToXml());
            }
            if (transaction.Status == "COMPLETE")
            {
                return Reply.Text(409, "Transaction is already complete");
            }
            transaction.Cancel();
            return Reply.Text(200, "Cancelled");
        }

        private Reply StartTransaction(string mid, string tid, string service, NameValueCollection fields)
        {
            var id = fields["transactionId"];
            if (string.IsNullOrEmpty(id))
            {
                return Reply.Text(400, "transactionId is missing");
            }
            if (Find(mid, tid, id) != null)
            {
                return Reply.Text(200, "Resumed " + id);
            }
            if (fields["type"] == null && fields["providerId"] == null)
            {
                // "Continue last transaction" of an id this server never saw.
                return Reply.Text(404, "No transaction " + id + " to continue");
            }
            _transactions.Add(new SimulatedTransaction(mid, tid, service, fields));
            return Reply.Text(200, "Started " + id);
        }

        // Close tab (POST tabs), void tab (DELETE tabs), tip (POST tips); unknown or unfit references are DECLINED.
        private Reply Completion(string method, string folder, SimulatedTransaction t, NameValueCollection fields)
        {
            var name = method == "DELETE" && folder == "tabs" ? "void-tab" : method != "POST" ? null : folder == "tabs" ? "close-tab" : "tip-completion";
            if (name == null)
            {
                return Reply.Text(405, "Method not allowed");
            }
            long amount;
            var amountGiven = long.TryParse(fields[folder == "tabs" ? "tabAmount" : "tipAmount"], out amount) && amount >= 0;
            var approved = t != null && t.Approved && (folder == "tips"
                ? t.Kind == "purchase" && !t.Tipped && amountGiven
                : t.Kind == "openTab" && !t.Closed && !t.Voided && (name == "void-tab" || amountGiven && amount <= t.Amount));
            if (approved && folder == "tips")
            {
                t.Tipped = true;
                t.TipAmount = amount;
            }
            else if (approved)
            {
                t.Closed = name == "close-tab";
                t.Voided = name == "void-tab";
                t.ClosedAmount = amount;
            }
            return Reply.Xml(new XElement(name, new XElement("result", approved ? "APPROVED" : "DECLINED")));
        }

        // Settles today's approved, unsettled transactions of the terminal: purchases (amount plus tip)
        // and closed tabs (closed amount) count up, refunds down; cash out, tabs not yet closed,
        // Easyclaim and Healthpoint are left out.
        private Reply Settle(string mid, string tid)
        {
            var today = DateTime.Now.ToString("yyyyMMdd");
            var settled = OfDay(mid, tid, today).Where(t => t.Approved && !t.Settled && (t.Kind == "purchase" || t.Kind == "refund" || t.Kind == "openTab" && t.Closed)).ToList();
            settled.ForEach(t => t.Settled = true);
            var total = settled.Sum(t => t.Kind == "purchase" ? t.Amount + t.TipAmount : t.Kind == "refund" ? -t.Amount : t.ClosedAmount);
            return Reply.Xml(new XElement("settlement",
                new XElement("currentTerminalBusinessDay", today),
                new XElement("result", "SETTLED"),
                new XElement("message", string.Format("Settled {0} transactions totalling {1}", settled.Count, Money(total)))));
        }

        private IEnumerable<SimulatedTransaction> OfDay(string mid, string tid, string day)
        {
            return _transactions.Where(t => t.Mid == mid && t.Tid == tid && t.Started.ToString("yyyyMMdd") == day);
        }

        // Name is summary or detail (reconciliation) or claims or payments (Healthpoint); format csv gives
        // a header row and comma-separated lines, anything else a title line and plain lines.
        private Reply Report(string mid, string tid, string day, string name, string format)
        {
            if (day.Length != 8 || !day.All(char.IsDigit))
            {
                return Reply.Text(400, "Not a yyyyMMdd date: " + day);
            }
            var transactions = OfDay(mid, tid, day).ToList();
            var healthpoint = transactions.Where(t => t.Service.StartsWith("healthpoint/"));
            string[] header = { "id", "kind", "amount", "result" };
            IEnumerable<object[]> rows;
            if (name == "summary")
            {
                header = new[] { "kind", "count", "approved", "total" };
                rows = transactions.GroupBy(t => t.Kind).Select(g => new object[] { g.Key, g.Count(), g.Count(t => t.Approved), g.Where(t => t.Approved).Sum(t => t.Amount) });
            }
            else if (name == "detail" || name == "claims" || name == "payments")
            {
                var chosen = name == "detail" ? transactions : name == "claims" ? healthpoint : healthpoint.Where(t => t.Kind == "claim" && t.Approved);
                rows = chosen.Select(t => new object[] { t.Id, t.Kind, t.Amount, t.Result ?? t.Status });
            }
            else
            {
                return Reply.Text(400, "No such report: " + name);
            }
            var csv = format == "csv";
            var text = new StringBuilder();
            text.AppendLine(csv ? string.Join(",", header) : string.Format("{0} report for {1}/{2} on {3}", name, mid, tid, day));
            foreach (var row in rows)
            {
                var cells = row.Select(cell => cell is long ? (csv ? Money((long)cell).Replace("$", "") : Money((long)cell)) : Convert.ToString(cell));
                text.AppendLine(string.Join(csv ? "," : "  ", cells));
            }
            return Reply.Text(200, text.ToString());
        }
    }
}
