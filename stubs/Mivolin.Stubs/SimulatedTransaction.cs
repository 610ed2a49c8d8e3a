// Stand-in for a payment terminal's transaction, as the integration server reports it: each status
// poll moves it one step (swipe, a signature question when the amount's cents are 99, a result).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;

namespace Mivolin.Stubs
{
    public class SimulatedTransaction
    {
        public readonly string Mid, Tid, Id, Service, Kind, ExtraData, AuthorisationCode, ReferenceNumber;
        public readonly long Amount, CashOut;
        public readonly DateTime Started = DateTime.Now;
        private readonly List<KeyValuePair<string, bool>> _receipts = new List<KeyValuePair<string, bool>>();
        private readonly bool _receiptsWanted;
        private int _polls;

        public SimulatedTransaction(string mid, string tid, string service, NameValueCollection fields)
        {
            Mid = mid;
            Tid = tid;
            Id = fields["transactionId"];
            Service = service;
            Kind = service == "healthpoint/claims" ? "claim" : service == "healthpoint/cancellations" ? "cancellation" : fields["type"] ?? service;
            long.TryParse(fields["amount"] ?? fields["tabLimit"] ?? fields["totalClaimAmount"], out Amount);
            long.TryParse(fields["cashOutAmount"], out CashOut);
            // With integratedReceipt=false the terminal prints its own receipts, so none are sent back.
            _receiptsWanted = fields["integratedReceipt"] != "false";
            ExtraData = string.Join(";", fields.AllKeys.Where(name => name != "key" && name != "transactionId" && name != "payload" && name != "xmlClaimItems")
                .Select(name => name + "=" + fields[name]));
            AuthorisationCode = (StandInServer.Hash("auth:" + Id) % 1000000).ToString("D6");
            ReferenceNumber = (StandInServer.Hash("ref:" + Id) % 1000000000000).ToString("D12");
            Status = "IN_PROGRESS";
            Message = "";
        }

        public string Status { get; private set; }
        public string Message { get; private set; }
        public string Result { get; private set; }
        public bool QuestionOpen { get; private set; }
        public bool Closed, Voided, Tipped, Settled;
        public long ClosedAmount, TipAmount;

        public bool Approved
        {
            get { return Result == "APPROVED"; }
        }

        public void Poll()
        {
            if (Status == "COMPLETE" || QuestionOpen)
            {
                return;
            }
            _polls++;
            if (_polls == 1)
            {
                Message = "Swipe or insert card";
            }
            else if (_polls == 2 && Amount % 100 == 99)
            {
                QuestionOpen = true;
                Message = "Signature OK?";
                AddReceipt("MERCHANT COPY", "SIGNATURE REQUIRED\n\n\nX______________________", true);
            }
            else
            {
                Complete("APPROVED");
            }
        }

        // Answers the open question with "Yes"/"No" (any case) or "1"/"2"; false for anything else.
        public bool Answer(string input)
        {
            var answer = Array.IndexOf(new[] { "yes", "1", "no", "2" }, (input ?? "").Trim().ToLowerInvariant());
            if (answer >= 0)
            {
                QuestionOpen = false;
                Complete(answer < 2 ? "APPROVED" : "DECLINED");
            }
            return answer >= 0;
        }

        public void Cancel()
        {
            QuestionOpen = false;
            Status = "COMPLETE";
            Result = "CANCELLED";
            Message = "Cancelled";
        }

        private void Complete(string result)
        {
            Status = "COMPLETE";
            Result = result;
            Message = Approved ? "Approved" : "Declined";
            AddReceipt("MERCHANT COPY", result, false);
            AddReceipt("CUSTOMER COPY", result, false);
        }

        private void AddReceipt(string copy, string ending, bool signatureRequired)
        {
            var lines = new List<string> { "Stand-in terminal " + Tid, copy, Kind.ToUpperInvariant(), "AMOUNT " + StandInServer.Money(Amount) };
            if (CashOut > 0)
            {
                lines.Add("CASH OUT " + StandInServer.Money(CashOut));
                lines.Add("TOTAL " + StandInServer.Money(Amount + CashOut));
            }
            lines.Add("TXN " + Id);
            lines.Add(Approved ? "AUTH " + AuthorisationCode : null);
            lines.Add(ending);
            if (_receiptsWanted)
            {
                _receipts.Add(new KeyValuePair<string, bool>(string.Join("\n", lines.Where(line => line != null)), signatureRequired));
            }
        }

        public XElement ToXml()
        {
            var xml = new XElement("transaction", new XElement("status", Status), new XElement("message", Message));
            if (QuestionOpen)
            {
                xml.Add(new XElement("question", new XElement("text", "Signature OK?"),
                    new XElement("answers", new XElement("answer", "Yes"), new XElement("answer", "No"))));
            }
            xml.Add(_receipts.Select(r => new XElement("receipt", new XAttribute("signatureRequired", r.Value ? "true" : "false"), r.Key)));
            if (Status == "COMPLETE")
            {
                xml.Add(new XElement("result", Result),
                    new XElement("authorisationCode", Approved ? AuthorisationCode : ""),
                    new XElement("referenceNumber", ReferenceNumber),
                    new XElement("cardType", Result == "CANCELLED" ? "" : "VISA"),
                    new XElement("tipAmount", TipAmount),
                    new XElement("tipCompletionReference", Approved && (Kind == "purchase" || Kind == "openTab") ? Id : ""),
                    new XElement("extraData", ExtraData));
            }
            return xml;
        }
    }
}
