// Usage: dotnet run --project example -- SERVER KEY SOURCE TARGET TERM...
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using FENRAVO.Common.APIService;
using FENRAVO.LookupAPI;

/// <summary>
/// Arguments are the server address, the API key, the source and target languages, then any number
/// of terms.
/// </summary>
static class Program {
static async Task Main(string[] args) {
	ILookupAPI lookup = new LookupAPIService(new ServerSettings { BaseAddress = args[0], APIKey = args[1] });
	Console.WriteLine("Pairs: " + string.Join(" ", (await lookup.GetSupportedLanguagesAsync()).Select(pair => pair.Source + "-" + pair.Target)));
	// From the fifth argument on, each term is looked up on its own.
	foreach (var term in args.Skip(4)) {
		// A failed lookup prints its message, and the loop goes on with the next term.
		try {
			foreach (var match in await lookup.LookupAsync(args[2], args[3], term, CancellationToken.None))
				Console.WriteLine(match.Source.Term + " [" + match.Source.Pos + "]: " + string.Join(", ", match.Targets.Select(target => target.Lemma)));
		} catch (Exception e) { Console.WriteLine("'" + term + "': " + e.Message); }
	}
}
}
