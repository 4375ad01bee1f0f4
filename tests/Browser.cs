/*
 * Acts as a user's browser against the running site, so the server keeps one session, and with it
 * the applet views, across every request of a Browser instance. Every Get, Post and Follow goes
 * through Send, which stores the address the response came from and its HTML. The next Post or
 * Follow reads its inputs and links from that stored HTML, so a page must be loaded before
 * anything is posted. Sql and Scalar bypass the site and talk to the database directly, to seed
 * rows before a test and to check them afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace Welririx.Cashiering.Tests
{
	/// <summary>
	/// A user's browser on the site of ./run.sh (http://127.0.0.1:8080/): it keeps the session cookie, posts a
	/// page's text and hidden inputs with the fields given, and follows links by their text.
	/// </summary>
	class Browser
	{
		readonly HttpClient m_Client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { Timeout = TimeSpan.FromMinutes(3) };
		public Uri Address = new Uri("http://127.0.0.1:8080/Default.aspx");
		public string Html;

		public string Get(string sUrl)
		{
			// Links copied from page HTML carry &amp; between query parameters, so the URL is
			// decoded first. It is then resolved against the current Address, which turns a bare
			// "?view=3" into Default.aspx?view=3.
			return Send(m_Client.GetAsync(new Uri(Address, WebUtility.HtmlDecode(sUrl))).Result);
		}

		public string Post(params string[] aFields)
		{
			// aFields alternates name and value. Every enabled text or hidden input on the current
			// page whose name is not among them is re-sent with the value the page rendered. A
			// name given twice, such as a grid name with two row keys, is posted twice.
			List<KeyValuePair<string, string>> aForm = Regex.Matches(Html, "<input ([^>]*)>").Cast<Match>().Select(m => Attributes(m.Value))
				.Where(a => (a["type"] == "text" || a["type"] == "hidden") && !a.ContainsKey("disabled") && !aFields.Contains(a["name"]))
				.Select(a => new KeyValuePair<string, string>(a["name"], a.ContainsKey("value") ? a["value"] : "")).ToList();
			for (int i = 0; i < aFields.Length; i += 2)
				aForm.Add(new KeyValuePair<string, string>(aFields[i], aFields[i + 1]));
			return Send(m_Client.PostAsync(Address, new FormUrlEncodedContent(aForm)).Result);
		}

		public string Follow(string sLinkText)
		{
			// The link text is a regular expression, so "#70[12]" matches a link ending in #701 or
			// #702. When no link matches, the empty group resolves to the current address, which
			// is then loaded again.
			return Get(Regex.Match(Html, "<a href=\"([^\"]*)\">" + sLinkText + "</a>").Groups[1].Value);
		}

		string Send(HttpResponseMessage oResponse)
		{
			Address = oResponse.RequestMessage.RequestUri;
			return Html = oResponse.Content.ReadAsStringAsync().Result;
		}

		static Dictionary<string, string> Attributes(string sTag)
		{
			// The first match is the tag name itself, so it is skipped. An attribute without a
			// value, such as disabled, maps to an empty string. A repeated attribute keeps its
			// first value.
			return Regex.Matches(sTag, "([\\w$]+)(?:=\"([^\"]*)\")?").Cast<Match>().Skip(1).GroupBy(m => m.Groups[1].Value)
				.ToDictionary(g => g.Key, g => WebUtility.HtmlDecode(g.First().Groups[2].Value));
		}

		/// <summary>The input with that id.</summary>
		public Dictionary<string, string> Input(string sID)
		{
			return Attributes(Regex.Match(Html, "<input [^>]*id=\"" + sID + "\"[^>]*>").Value);
		}

		/// <summary>The row keys of the grid.</summary>
		public int[] Keys(string sGrid)
		{
			// Reads the row keys in page order from every input named after the grid whose value
			// is numeric.
			return Regex.Matches(Html, "name=\"" + Regex.Escape(sGrid) + "\" value=\"(\\d+)\"").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToArray();
		}

		public static void Sql(string sSql)
		{
			using (MySqlConnection oConnection = new MySqlConnection("Server=localhost;User ID=cashiering;Password=cashiering"))
			{
				oConnection.Open();
				new MySqlCommand(sSql, oConnection).ExecuteNonQuery();
			}
		}

		public static object Scalar(string sSql)
		{
			using (MySqlConnection oConnection = new MySqlConnection("Server=localhost;User ID=cashiering;Password=cashiering"))
			{
				oConnection.Open();
				// ExecuteScalar returns the first column of the first row. COUNT(*) comes back as
				// a long, and a NULL column comes back as DBNull.Value, which is what the tests
				// compare against.
				return new MySqlCommand(sSql, oConnection).ExecuteScalar();
			}
		}
	}
}
