// Stand-in of the portal's web service (WebServis.asmx, SOAP 1.1) and of Google's Directions
// service, for running and testing the app here. Clients reach it as their HTTP proxy.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Portal
{
	public class PortalServer : IDisposable
	{
		static readonly XNamespace T = "http://tempuri.org/", S = "http://schemas.xmlsoap.org/soap/envelope/";
		readonly HttpListener listener = new HttpListener();
		readonly XElement db;

		public PortalServer(int port, string data = null)
		{
			db = XElement.Load(data ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "portal.xml"));
			listener.Prefixes.Add("http://+:" + port + "/");
			listener.Start();
			new Thread(() =>
			{
				try { while (true) { var c = listener.GetContext(); ThreadPool.QueueUserWorkItem(_ => Serve(c)); } }
				catch (Exception) { }
			}) { IsBackground = true }.Start();
		}

		public void Dispose() => listener.Close();

		static void Main(string[] args)
		{
			new PortalServer(int.Parse(args[0]), args.Length > 1 ? args[1] : null);
			Console.WriteLine("Portal listening on port " + args[0]);
			Thread.Sleep(Timeout.Infinite);
		}

		void Serve(HttpListenerContext c)
		{
			var rq = c.Request; var rs = c.Response;
			string path = rq.Url.AbsolutePath, type = "text/xml; charset=utf-8", body;
			try
			{
				if (rq.HttpMethod == "POST" && path.EndsWith("/WebServis.asmx"))
				{
					string name = (rq.Headers["SOAPAction"] ?? "").Trim('"');
					name = name.Substring(name.LastIndexOf('/') + 1);
					var args = XElement.Load(rq.InputStream);
					try { body = Soap(new XElement(T + name + "Response", new XElement(T + name + "Result", Call(name, args)))); }
					catch (SoapFault f) { rs.StatusCode = 500; body = Soap(new XElement(S + "Fault", new XElement("faultcode", f.Code), new XElement("faultstring", f.Message), new XElement("detail"))); }
				}
				else if (rq.HttpMethod == "GET" && path.EndsWith("/maps/api/directions/json"))
				{
					type = "application/json; charset=utf-8";
					// Origin and destination must each be a plain latitude,longitude pair here, or
					// parsing throws and the reply is a 400; Google's service also accepts
					// addresses and place names.
					var p = (rq.QueryString["origin"] + "," + rq.QueryString["destination"]).Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
					// Returns one route whose polyline runs straight from the origin to the
					// destination, with no legs or steps; Google's service follows roads.
					body = "{\"routes\":[{\"overview_polyline\":{\"points\":\"" + Polyline(p).Replace("\\", "\\\\") + "\"}}],\"status\":\"OK\"}";
				}
				else { rs.StatusCode = 404; type = "text/plain"; body = "Not Found"; }
			}
			catch (Exception e) { rs.StatusCode = 400; type = "text/plain"; body = e.Message; }
			try
			{
				var bytes = new UTF8Encoding(false).GetBytes(body);
				rs.ContentType = type;
				rs.ContentLength64 = bytes.Length;
				rs.OutputStream.Write(bytes, 0, bytes.Length);
				rs.Close();
			}
			catch (Exception) { } // the client went away
		}

		static string Soap(XElement content) =>
			"<?xml version=\"1.0\" encoding=\"utf-8\"?>" + new XElement(S + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", S),
				new XElement(S + "Body", content)).ToString(SaveOptions.DisableFormatting);

		object Call(string name, XElement args)
		{
			var firms = db.Elements("Firma");
			switch (name)
			{
				case "SmGetir":
					return db.Elements("Grup").Select(g => Wire("SmGrup", g, new XElement(T + "MenuAlt", g.Elements().Select(l => Wire("SmAlt", l)))));
				case "Bildirimler":
					return db.Elements("Bildirim").Select(b => Wire("Bildirim", b));
				case "SektorList":
					return firms.Select(f => (string)f.Attribute("FirmaSektor")).Distinct().Select(s => new XElement(T + "string", s));
				case "SektorFrList":
					return firms.Select(f => new XElement(T + "FrList",
						"FirmaID FirmaAdi AdaNo:FirmaAdaNo ParselNo:FirmaParselNo SektorAdi:FirmaSektor FrKonumLatitude:FirmaKonumLatitude FrKonumLongitude:FirmaKonumLongitude"
						.Split(' ').Select(m => m.Split(':')).Select(m => new XElement(T + m[0], (string)f.Attribute(m.Last())))));
				case "FrBilgisiGetir":
					string id = (string)args.Descendants(T + "firmaID").FirstOrDefault();
					var firm = firms.FirstOrDefault(f => (string)f.Attribute("FirmaID") == id)
						?? throw new SoapFault("soap:Server", "Firma bulunamadı: " + id);
					var info = Fields(firm).Skip(1).ToList();
					info.Add(new XElement(T + "FirmaResimCount", firm.Elements("Resim").Count()));
					info.Add(new XElement(T + "FirmaResimleri", firm.Elements("Resim").Select(r => new XElement(T + "FrResimLis", new XElement(T + "FirmaResim", r.Value)))));
					return info;
				case "BilgiHakkimizda":
				case "GoogleMap":
					return (string)db.Attribute(name);
			}
			throw new SoapFault("soap:Client", "Server did not recognize the value of HTTP Header SOAPAction: " + name + ".");
		}

		// A data element's attributes as wire elements.
		static XElement Wire(string type, XElement e, params object[] more) => new XElement(T + type, Fields(e), more);

		static IEnumerable<XElement> Fields(XElement e) => e.Attributes().Select(a => new XElement(T + a.Name.LocalName, a.Value));

		// Google's encoded polyline of the points (lat, lng, lat, lng, ...).
		static string Polyline(double[] v)
		{
			var s = new StringBuilder();
			var last = new long[2];
			for (int i = 0; i < v.Length; i++)
			{
				long n = (long)Math.Round(v[i] * 1e5, MidpointRounding.AwayFromZero), d = n - last[i % 2];
				last[i % 2] = n;
				d = d < 0 ? ~(d << 1) : d << 1;
				for (; d >= 0x20; d >>= 5) s.Append((char)((0x20 | (d & 0x1f)) + 63));
				s.Append((char)(d + 63));
			}
			return s.ToString();
		}

		class SoapFault : Exception
		{
			public readonly string Code;
			public SoapFault(string code, string message) : base(message) { Code = code; }
		}
	}
}
