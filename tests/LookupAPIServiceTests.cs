using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

using FENRAVO.Common.APIService;
using FENRAVO.LookupAPI;

public class LookupAPIServiceTests {
	/// <summary>
	/// The static initializer runs once, so every test shares this one server.
	/// </summary>
	static readonly string Address = StartServer();
	readonly LookupAPIService service = new LookupAPIService(new ServerSettings { BaseAddress = Address, APIKey = "test key" });

	static string StartServer() {
		// Port 0 asks the system for an unused port, which is read and released so that
		// HttpListener can bind it.
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		var prefix = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		LookupServer.Start(prefix);
		return prefix;
	}

	/// <summary>
	/// Keeps the service's order, so the expected strings check order as well as content.
	/// </summary>
	static string Pairs(FENRAVO.Common.LanguagePair[] pairs) { return string.Join(" ", pairs.Select(p => p.Source + "-" + p.Target)); }

	[Fact]
	public async Task SupportedLanguagesAreAllOrNarrowedBySource() {
		Assert.Equal("en-fr en-de fr-en", Pairs(await this.service.SupportedLanguagesAsync()));
		// The server keeps only pairs whose source equals the given one.
		Assert.Equal("fr-en", Pairs(await this.service.SupportedLanguagesAsync("fr")));
	}

	[Fact]
	public async Task LookupReadsTermPartOfSpeechAndTranslations() {
		var house = Assert.Single(await this.service.LookupAsync("en", "fr", "house", CancellationToken.None));
		Assert.Equal(("house", "noun", "maison,domicile"), (house.Source.Term, house.Source.Pos, string.Join(",", house.Targets.Select(t => t.Lemma))));
		var fast = Assert.Single(await this.service.LookupAsync("en", "fr", "fast", CancellationToken.None));
		Assert.Equal(("fast", "adjective", "rapide"), (fast.Source.Term, fast.Source.Pos, string.Join(",", fast.Targets.Select(t => t.Lemma))));
	}

	[Fact]
	public async Task NullSourceIsSentAsAuto() {
		Assert.Equal("Haus", Assert.Single(await this.service.LookupAsync(null, "de", "house", CancellationToken.None)).Targets[0].Lemma);
	}

	[Fact]
	public async Task ServiceErrorsThrowWithTheServersMessage() {
		var empty = await Assert.ThrowsAsync<HttpRequestException>(() => this.service.LookupAsync("en", "fr", "", CancellationToken.None));
		Assert.Equal(("The input term is missing.", HttpStatusCode.BadRequest), (empty.Message, empty.StatusCode));
		// An empty key still adds "key=" to the address, which the server rejects with 401 and
		// this message.
		var keyless = new LookupAPIService(new ServerSettings { BaseAddress = Address, APIKey = "" });
		Assert.Equal("An API key is required.", (await Assert.ThrowsAsync<HttpRequestException>(() => keyless.SupportedLanguagesAsync())).Message);
	}

	[Fact]
	public async Task CancelledTokenThrows() {
		// ThrowsAnyAsync also accepts subclasses such as TaskCanceledException.
		await Assert.ThrowsAnyAsync<OperationCanceledException>(() => this.service.LookupAsync("en", "fr", "house", new CancellationToken(true)));
	}

	[Fact]
	public async Task ILookupAPILooksUpATermInEveryPairAndListsAllPairs() {
		ILookupAPI lookup = this.service;
		Assert.Equal("maison Haus", string.Join(" ", (await lookup.LookupAsync("house", CancellationToken.None)).Select(match => match.Targets[0].Lemma)));
		Assert.Equal("en-fr en-de fr-en", Pairs(await lookup.GetSupportedLanguagesAsync()));
	}
}
