using System.Data;
using System.Net;
using System.Net.Sockets;
using Android;
using Portal;
using SolbeRa.Activities;
using SolbeRa.Model;
using SolbeRa.Model.DT;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolbeRa.Tests
{
	/// <summary>
	/// The phone with the app on it, as a user drives it, and the portal stand-in as its proxy.
	/// </summary>
	public abstract class Telefon
	{
		static readonly IWebProxy portal = Portal(null);

		// Starts a portal stand-in on a free port, with its data (null: portal.xml).
		protected static IWebProxy Portal(string veri)
		{
			var bos = new TcpListener(IPAddress.Loopback, 0);
			bos.Start();
			var port = ((IPEndPoint)bos.LocalEndpoint).Port;
			bos.Stop();
			new PortalServer(port, veri);
			return new WebProxy("http://localhost:" + port);
		}

		protected string Ekran;

		// Starts the app as new: the caches that outlive a screen are emptied first.
		protected string Baslat()
		{
			clsDTSektor.dtSEKTOR = new DataTable();
			clsDTFirmaList.dtFIRMALIST = new DataTable();
			clsDataTransfer.SektorAdi = null;
			WebRequest.DefaultWebProxy = portal;
			return Ekran = Device.Start(typeof(MainActivity).Assembly);
		}

		protected string Yap(params string[] komutlar)
		{
			foreach (var komut in komutlar)
				Ekran = Device.Run(komut);
			return Ekran;
		}
	}
}
