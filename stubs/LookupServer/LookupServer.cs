// Stands in for the dictionary lookup web service, which can't be had here: it answers from dictionary.tsv beside it.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public static class LookupServer {
/// <summary>
/// Serves the lookup paths at prefix until the listener is stopped
/// </summary>
public static HttpListener Start(string prefix) {
	var entries = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "dictionary.tsv")).Where(line => line.Length > 0).Select(line => line.Split('\t')).ToArray();
	var listener = new HttpListener();
	listener.Prefixes.Add(prefix);
	listener.Start();
	Task.Run(async () => { while (listener.IsListening) Answer(await listener.GetContextAsync(), entries); });
	return listener;
}

static bool Fits(string wanted, string value) { return string.IsNullOrEmpty(wanted) || wanted == value; }

static void Answer(HttpListenerContext context, string[][] entries) {
	var query = context.Request.QueryString;
	var path = context.Request.Url.AbsolutePath.Trim('/');
	var status = 200;
	object body;
	if (string.IsNullOrEmpty(query["key"])) { status = 401; body = new { error = "An API key is required." }; }
	else if (path == "lookup/supportedLanguages")
		body = new { languagePairs = entries.Where(e => Fits(query["source"], e[0]) && Fits(query["target"], e[1])).Select(e => new { source = e[0], target = e[1] }).Distinct() };
	else if (path != "lookup") { status = 404; body = new { error = "No such path: " + path }; }
	else if (string.IsNullOrEmpty(query["input"])) { status = 400; body = new { error = "The input term is missing." }; }
	else body = new { outputs = new[] { new { output = new { matches = entries
		.Where(e => e[2] == query["input"] && (query["source"] == "auto" || query["source"] == e[0]) && Fits(query["target"], e[1]))
		.Select(e => new { source = new { term = e[2], lemma = e[2], pos = e[3] }, targets = e[4].Split(',').Select((target, i) => new { lemma = target, rank = i + 1 }) }) } } } };
	context.Response.StatusCode = status;
	context.Response.ContentType = "application/json";
	context.Response.OutputStream.Write(JsonSerializer.SerializeToUtf8Bytes(body));
	context.Response.Close();
}

static void Main(string[] args) {
	Start(args[0]);
	Console.WriteLine("Lookup stand-in serving at " + args[0] + "; stop it with Ctrl+C.");
	Thread.Sleep(Timeout.Infinite);
}
}
