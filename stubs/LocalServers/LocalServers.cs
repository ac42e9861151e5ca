// Stands in for the outside servers that the desktop app calls and that can't be reached here, on 127.0.0.1:
// - Google People (GET /google/v1/people/me/connections) and Outlook Graph (GET /outlook/v1.0/me/contacts): the contacts
//   of a data file, each in that service's form, to a request with a bearer token;
// - the address verification (GET /usps/ShippingAPI.dll?API=Verify&XML=...): the address of the request written as the
//   postal service writes it (upper case, standard street abbreviations), its ZIP+4 code made from the street line; an
//   address without a house number, a US state or a five-digit ZIP code is not found;
// - the update service (GET /updates): the list in the updates folder's updates.json, each update's file served from
//   that folder (GET /updates/FILE).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace LocalServers
{
	public sealed class Servers : IDisposable
	{
		readonly HttpListener _listener = new HttpListener ();
		readonly string _contactsFile, _updatesFolder;

		Servers (string contactsFile, string updatesFolder, int port)
		{
			_contactsFile = contactsFile;
			_updatesFolder = updatesFolder;
			if (port == 0) {
				var probe = new TcpListener (IPAddress.Loopback, 0);
				probe.Start ();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop ();
			}
			Url = $"http://127.0.0.1:{port}/";
			_listener.Prefixes.Add (Url);
		}

		/// <summary>Starts serving the contacts of the file and the updates of the folder on the port (a free one for 0).</summary>
		public static Servers Start (string contactsFile, string updatesFolder, int port = 0)
		{
			var servers = new Servers (contactsFile, updatesFolder, port);
			servers._listener.Start ();
			new Thread (servers.Serve) { IsBackground = true, Name = "LocalServers" }.Start ();
			return servers;
		}

		public string Url { get; }

		/// <summary>The settings (environment variables) that point the desktop app at these servers.</summary>
		public IDictionary<string, string> Settings => new Dictionary<string, string> {
			["DYMO_GOOGLE_PEOPLE_URL"] = Url + "google/v1/people/me/connections",
			["DYMO_OUTLOOK_GRAPH_URL"] = Url + "outlook/v1.0",
			["DYMO_USPS_API_HOST"] = Url + "usps/ShippingAPI.dll",
			["DYMO_UPDATE_CHECK_URL"] = Url + "updates",
		};

		void Serve ()
		{
			while (_listener.IsListening) {
				HttpListenerContext context;
				try {
					context = _listener.GetContext ();
				} catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) {
					return;
				}
				new Thread (() => Answer (context)) { IsBackground = true }.Start ();
			}
		}

		void Answer (HttpListenerContext context)
		{
			var response = context.Response;
			try {
				var path = context.Request.Url.AbsolutePath;
				var signedIn = (context.Request.Headers ["Authorization"] ?? "").StartsWith ("Bearer ") && context.Request.Headers ["Authorization"].Length > 7;
				if (path == "/google/v1/people/me/connections" || path == "/outlook/v1.0/me/contacts") {
					if (!signedIn)
						response.StatusCode = 401;
					else
						Write (response, "application/json", path.StartsWith ("/google") ? GoogleConnections () : OutlookContacts ());
				} else if (path == "/usps/ShippingAPI.dll" && context.Request.QueryString ["API"] == "Verify")
					Write (response, "text/xml", Verify (XElement.Parse (context.Request.QueryString ["XML"] ?? "<AddressValidateRequest/>")));
				else if (path == "/updates")
					Write (response, "application/json", UpdateList ());
				else if (path.StartsWith ("/updates/") && File.Exists (Path.Combine (_updatesFolder, Path.GetFileName (path))))
					SendFile (response, Path.Combine (_updatesFolder, Path.GetFileName (path)));
				else
					response.StatusCode = 404;
			} catch (Exception e) {
				Console.Error.WriteLine ("LocalServers: " + e.Message);
				response.StatusCode = 500;
			}
			try { response.Close (); } catch (Exception) { }
		}

		static void Write (HttpListenerResponse response, string type, string text)
		{
			var body = Encoding.UTF8.GetBytes (text);
			response.ContentType = type + "; charset=utf-8";
			response.ContentLength64 = body.Length;
			response.OutputStream.Write (body, 0, body.Length);
		}

		/// <summary>The file in sixteen parts a little apart, as over a network, so a download shows its progress.</summary>
		static void SendFile (HttpListenerResponse response, string file)
		{
			using var stream = File.OpenRead (file);
			response.ContentType = "application/octet-stream";
			response.ContentLength64 = stream.Length;
			var buffer = new byte [Math.Max (1, (int)(stream.Length / 16) + 1)];
			int read;
			while ((read = stream.Read (buffer, 0, buffer.Length)) > 0) {
				response.OutputStream.Write (buffer, 0, read);
				response.OutputStream.Flush ();
				Thread.Sleep (40);
			}
		}

		#region Contacts

		/// <summary>The contacts of the data file: name, company, jobTitle, emails, phones (type, number), addresses
		/// (type, street, city, state, zip).</summary>
		JsonArray Contacts () => (JsonArray)JsonNode.Parse (File.ReadAllText (_contactsFile));

		static string Text (JsonNode node, string name) => node? [name]?.GetValue<string> () ?? "";

		static IEnumerable<JsonNode> Items (JsonNode node, string name) => (node? [name] as JsonArray ?? new JsonArray ()).Where (n => n != null);

		string GoogleConnections ()
		{
			var people = new JsonArray ();
			foreach (var contact in Contacts ())
				people.Add (new JsonObject {
					["names"] = new JsonArray (new JsonObject { ["unstructuredName"] = Text (contact, "name") }),
					["organizations"] = new JsonArray (new JsonObject { ["name"] = Text (contact, "company"), ["title"] = Text (contact, "jobTitle") }),
					["emailAddresses"] = new JsonArray (Items (contact, "emails").Select (e => (JsonNode)new JsonObject { ["type"] = "other", ["value"] = e.GetValue<string> () }).ToArray ()),
					["phoneNumbers"] = new JsonArray (Items (contact, "phones").Select (p => (JsonNode)new JsonObject { ["type"] = Text (p, "type"), ["value"] = Text (p, "number") }).ToArray ()),
					["addresses"] = new JsonArray (Items (contact, "addresses").Select (a => (JsonNode)new JsonObject {
						["type"] = Text (a, "type"),
						["formattedValue"] = $"{Text (a, "street")}\n{Text (a, "city")}, {Text (a, "state")} {Text (a, "zip")}",
					}).ToArray ()),
				});
			return new JsonObject { ["connections"] = people, ["totalPeople"] = people.Count }.ToJsonString ();
		}

		string OutlookContacts ()
		{
			var entries = new JsonArray ();
			foreach (var contact in Contacts ()) {
				JsonNode Phones (string type) => new JsonArray (Items (contact, "phones").Where (p => Text (p, "type") == type).Select (p => (JsonNode)Text (p, "number")).ToArray ());
				JsonNode Address (string type) {
					var address = Items (contact, "addresses").FirstOrDefault (a => Text (a, "type") == type);
					return address == null ? new JsonObject () : new JsonObject { ["street"] = Text (address, "street"), ["city"] = Text (address, "city"), ["state"] = Text (address, "state"), ["postalCode"] = Text (address, "zip") };
				}
				entries.Add (new JsonObject {
					["displayName"] = Text (contact, "name"),
					["jobTitle"] = Text (contact, "jobTitle"),
					["companyName"] = Text (contact, "company"),
					["mobilePhone"] = Items (contact, "phones").Where (p => Text (p, "type") == "mobile").Select (p => Text (p, "number")).FirstOrDefault (),
					["homePhones"] = Phones ("home"),
					["businessPhones"] = Phones ("work"),
					["emailAddresses"] = new JsonArray (Items (contact, "emails").Select (e => (JsonNode)new JsonObject { ["name"] = Text (contact, "name"), ["address"] = e.GetValue<string> () }).ToArray ()),
					["homeAddress"] = Address ("home"),
					["businessAddress"] = Address ("work"),
					["otherAddress"] = Address ("other"),
				});
			}
			return new JsonObject { ["value"] = entries }.ToJsonString ();
		}

		#endregion

		#region Address verification

		static readonly HashSet<string> States = new HashSet<string> ("AL AK AZ AR CA CO CT DE DC FL GA HI ID IL IN IA KS KY LA ME MD MA MI MN MS MO MT NE NV NH NJ NM NY NC ND OH OK OR PA RI SC SD TN TX UT VT VA WA WV WI WY AS GU MP PR VI".Split (' '));

		static readonly Dictionary<string, string> Abbreviations = new Dictionary<string, string> {
			["STREET"] = "ST", ["AVENUE"] = "AVE", ["ROAD"] = "RD", ["DRIVE"] = "DR", ["BOULEVARD"] = "BLVD", ["LANE"] = "LN",
			["COURT"] = "CT", ["PLACE"] = "PL", ["SQUARE"] = "SQ", ["PARKWAY"] = "PKWY", ["CIRCLE"] = "CIR", ["HIGHWAY"] = "HWY",
			["TERRACE"] = "TER", ["TRAIL"] = "TRL", ["SUITE"] = "STE", ["APARTMENT"] = "APT", ["NORTH"] = "N", ["SOUTH"] = "S",
			["EAST"] = "E", ["WEST"] = "W",
		};

		static string Standard (string text) => Regex.Replace ((text ?? "").ToUpperInvariant ().Replace (".", "").Replace (",", " "), @"\s+", " ").Trim ();

		/// <summary>The answer to an AddressValidateRequest: its first address standardized, or an error where it can't be.</summary>
		static string Verify (XElement request)
		{
			var address = request.Element ("Address") ?? new XElement ("Address");
			var street = string.Join (" ", Standard ((string)address.Element ("Address2")).Split (' ').Select (w => Abbreviations.TryGetValue (w, out var a) ? a : w));
			var city = Standard ((string)address.Element ("City"));
			var state = Standard ((string)address.Element ("State"));
			var zip = ((string)address.Element ("Zip5") ?? "").Trim ();
			var answer = new XElement ("Address", new XAttribute ("ID", (string)address.Attribute ("ID") ?? "0"));
			if (!Regex.IsMatch (street, @"^\d+\w* \S") || city.Length == 0 || !States.Contains (state) || !Regex.IsMatch (zip, @"^\d{5}$"))
				answer.Add (new XElement ("Error", new XElement ("Number", "-2147219401"), new XElement ("Description", "Address Not Found.")));
			else
				answer.Add (new XElement ("Address2", street), new XElement ("City", city), new XElement ("State", state), new XElement ("Zip5", zip),
					new XElement ("Zip4", (street.Aggregate (17, (h, c) => (h * 31 + c) % 9973) + 1).ToString ("0000")));
			return new XElement ("AddressValidateResponse", answer).ToString (SaveOptions.DisableFormatting);
		}

		#endregion

		/// <summary>The updates folder's updates.json (UpdateName, ProductName, Message, File), each with the address of its file.</summary>
		string UpdateList ()
		{
			var list = new JsonArray ();
			var file = Path.Combine (_updatesFolder, "updates.json");
			if (File.Exists (file))
				foreach (var update in (JsonArray)JsonNode.Parse (File.ReadAllText (file)))
					list.Add (new JsonObject {
						["UpdateName"] = Text (update, "UpdateName"),
						["ProductName"] = Text (update, "ProductName"),
						["Message"] = Text (update, "Message"),
						["DownloadUrl"] = Url + "updates/" + Uri.EscapeDataString (Text (update, "File")),
					});
			return list.ToJsonString ();
		}

		public void Dispose ()
		{
			try { _listener.Stop (); _listener.Close (); } catch (ObjectDisposedException) { }
		}
	}
}
