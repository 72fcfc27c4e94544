// Replaces the SeldeRel web service: SOAP 1.1 document/literal over HttpListener, plus the
// download of update files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using PELNEVAN.CS.UI.CodeSearchWS;

namespace SeldeRelWS
{
	/// <summary>
	/// Serves http://127.0.0.1:PORT/SeldeRelWS.asmx: the body element names the operation, whose
	/// parameters are read with the XmlSerializer over the proxy's own data classes and passed to
	/// the same-named method of the Service. GET .../Download?Id=..&amp;SId=.. sends an update file.
	/// </summary>
	internal class SoapListener
	{
		private const string NS = "http://tempuri.org/";
		private const string SoapNS = "http://schemas.xmlsoap.org/soap/envelope/";

		private readonly Service service;
		private readonly HttpListener listener = new HttpListener();
		private readonly Dictionary<string, XmlSerializer[]> serializers = new Dictionary<string, XmlSerializer[]>();

		public SoapListener(Service service, int port)
		{
			this.service = service;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Thread t = new Thread(Loop);
			t.IsBackground = true;
			t.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		private void Loop()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(Handle, ctx);
			}
		}

		private void Handle(object state)
		{
			HttpListenerContext ctx = (HttpListenerContext)state;
			try
			{
				if (ctx.Request.Url.AbsolutePath.EndsWith("/Download", StringComparison.OrdinalIgnoreCase))
					Download(ctx);
				else
					Soap(ctx);
			}
			catch (Exception ex)
			{
				if (ex is TargetInvocationException)
					ex = ex.InnerException;
				try
				{
					ctx.Response.StatusCode = 500;
					Write(ctx, w =>
					{
						w.WriteStartElement("soap", "Fault", SoapNS);
						w.WriteElementString("faultcode", "soap:Server");
						w.WriteElementString("faultstring", ex.Message);
						w.WriteEndElement();
					});
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				ctx.Response.Close();
			}
		}

		private void Download(HttpListenerContext ctx)
		{
			string path = service.DownloadPath(ctx.Request.QueryString["Id"], ctx.Request.QueryString["SId"]);
			if (path == null)
			{
				ctx.Response.StatusCode = 403;
				return;
			}
			byte[] data = File.ReadAllBytes(path);
			ctx.Response.ContentType = "application/octet-stream";
			ctx.Response.ContentLength64 = data.Length;
			ctx.Response.OutputStream.Write(data, 0, data.Length);
		}

		private void Soap(HttpListenerContext ctx)
		{
			XmlReader r = XmlReader.Create(ctx.Request.InputStream, new XmlReaderSettings { IgnoreWhitespace = true });
			if (!r.ReadToFollowing("Body", SoapNS) || !r.Read() || r.NodeType != XmlNodeType.Element)
				throw new InvalidOperationException("No SOAP body");
			MethodInfo m = typeof(Service).GetMethod(r.LocalName);
			if (m == null || !typeof(WSResult).IsAssignableFrom(m.ReturnType))
				throw new InvalidOperationException("Unknown operation " + r.LocalName);
			XmlSerializer[] s = Serializers(m);
			object[] args = (object[])s[0].Deserialize(r);
			List<object> results = new List<object>();
			lock (service)
			{
				results.Add(m.Invoke(service, args));
			}
			ParameterInfo[] ps = m.GetParameters();
			for (int i = 0; i < ps.Length; i++)
			{
				if (ps[i].ParameterType.IsByRef)
					results.Add(args[i]);
			}
			Write(ctx, w => s[1].Serialize(w, results.ToArray()));
		}

		/// <summary>
		/// Request and response serializers of an operation, built as the client proxy builds them.
		/// </summary>
		private XmlSerializer[] Serializers(MethodInfo m)
		{
			lock (serializers)
			{
				XmlSerializer[] s;
				if (!serializers.TryGetValue(m.Name, out s))
				{
					List<XmlReflectionMember> req = new List<XmlReflectionMember>();
					List<XmlReflectionMember> resp = new List<XmlReflectionMember>();
					resp.Add(new XmlReflectionMember { MemberName = m.Name + "Result", MemberType = m.ReturnType });
					foreach (ParameterInfo p in m.GetParameters())
					{
						Type t = p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType;
						req.Add(new XmlReflectionMember { MemberName = p.Name, MemberType = t });
						if (p.ParameterType.IsByRef)
							resp.Add(new XmlReflectionMember { MemberName = p.Name, MemberType = t });
					}
					XmlReflectionImporter importer = new XmlReflectionImporter();
					s = XmlSerializer.FromMappings(new XmlMapping[] {
						importer.ImportMembersMapping(m.Name, NS, req.ToArray(), true),
						importer.ImportMembersMapping(m.Name + "Response", NS, resp.ToArray(), true) });
					serializers[m.Name] = s;
				}
				return s;
			}
		}

		private static void Write(HttpListenerContext ctx, Action<XmlWriter> body)
		{
			ctx.Response.ContentType = "text/xml; charset=utf-8";
			MemoryStream ms = new MemoryStream();
			using (XmlWriter w = XmlWriter.Create(ms, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
			{
				w.WriteStartElement("soap", "Envelope", SoapNS);
				w.WriteStartElement("soap", "Body", SoapNS);
				body(w);
				w.WriteEndElement();
				w.WriteEndElement();
			}
			ctx.Response.ContentLength64 = ms.Length;
			ms.WriteTo(ctx.Response.OutputStream);
		}
	}
}
