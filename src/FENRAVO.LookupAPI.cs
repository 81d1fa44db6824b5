using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using FENRAVO.Common.APIService;
using FENRAVO.Common.APIService.Data;

using FENRAVO.LookupAPI.Data;

 namespace FENRAVO.LookupAPI { public interface ILookupAPI  {

/// <summary>
/// Retrieve the supported language pairs
/// </summary>
/// <returns>LanguagePair[]</returns>
Task<Common.LanguagePair[]> GetSupportedLanguagesAsync();

/// <summary>
/// Look up for suggestions
/// </summary>
/// <returns>LookupMatch[]</returns>
Task<LookupMatch[]> LookupAsync(string term, CancellationToken ct);

/// <summary>
/// Look up for suggestions
/// </summary>
/// <returns>LookupMatch[]</returns>
Task<LookupMatch[]> LookupAsync(string source, string target, string term, CancellationToken ct);
}}
 namespace FENRAVO.LookupAPI { public class LookupAPIService : APIServiceBase, ILookupAPI {
/// <summary>
/// Create a new service instance.
/// </summary>
///
public LookupAPIService(ServerSettings serverSettings) : base (serverSettings) {}

/// <summary>
/// Fetches every supported language pair.
/// </summary>
public Task<Common.LanguagePair[]> GetSupportedLanguagesAsync() { return this.SupportedLanguagesAsync(); }

/// <summary>
/// Looks up one term from any source language into every target language.
/// </summary>
public Task<LookupMatch[]> LookupAsync(string term, CancellationToken ct) { return this.LookupAsync(null, null, term, ct); }


/// <summary>
/// Fetches the language pairs, optionally narrowed to one source or target language.
/// </summary>
async public Task<Common.LanguagePair[]> SupportedLanguagesAsync(string srcLang = null, string tgtLang = null) {
// Runs the request on the thread pool and awaits it; ConfigureAwait(false) keeps continuations off
// the caller's context.
return await TaskEx.Run(async () => {	
		// The optional filters are appended with "&", which relies on the base URI already
		// carrying a query string; empty or null filters add nothing.
		var response = await this.PropertiesClient.GetAsync(this.GetRequestUri("lookup/supportedLanguages") +
		                                         (string.IsNullOrEmpty(srcLang) ? "" : "&source="+srcLang) +
		                                         (string.IsNullOrEmpty(tgtLang) ? "" : "&target="+tgtLang)).ConfigureAwait(false);
		// Unlike LookupAsync, the status code is not checked first, so error handling here rests
		// entirely on the JSON reader.
		var result = await response.ReadAsValidJSONWarningErrorAsync<SupportedLanguagesResponse>().ConfigureAwait(false);

		return result.LanguagePairs;
});}


/// <summary>
/// Looks up one term from sourceLang to targetLang and returns the matches of the first output.
/// </summary>
async public Task<LookupMatch[]> LookupAsync(string sourceLang, string targetLang, string term, CancellationToken ct) {
// The token is passed to TaskEx.Run as well, so an already-cancelled token stops the work before
// any request is sent.
return await TaskEx.Run(async () => {
		var query = new QueryStringFormatter();
		// A null source language is sent as "auto"; a null target or term is passed to the
		// formatter unchanged.
		query.Add("source", sourceLang ?? "auto");
		query.Add("target", targetLang);
		query.Add("input", term);

	    // The request is built as POST and then switched to GET, so the query string travels in
	    // the URI and no body is sent; the leading "&" joins it to whatever GetRequestUri already
	    // appended.
	    using var request = this.CreateRequestMessage("lookup", HttpMethod.Post, null, "&" + query);
		request.Method = HttpMethod.Get;
       	using var response = await this.Client.SendAsync(request, ct).ConfigureAwait(false);
		// SendAsync may complete even after the token is signalled, so cancellation is checked
		// again before the body is read.
		ct.ThrowIfCancellationRequested();

		if (response.IsSuccessStatusCode) {
			var result = await response.ReadAsValidJSONWarningErrorAsync<LookupResponse>().ConfigureAwait(false);
			// Checked once more after parsing so a cancelled call never returns matches.
			ct.ThrowIfCancellationRequested();

			// Only the first entry of Outputs is read; an empty or null Outputs array, or a null
			// Output, throws here instead of returning an empty result.
			return result.Outputs[0].Output.Matches;
		}
		else {
			// Non-success responses are turned into an exception built from the error body, and it
			// is thrown rather than returned so callers see service errors as failures.
			throw await APIServiceBase.TryToExtractInfoFromErrorResponse(response).ConfigureAwait(false);
		}
}, ct);}
}}
 namespace FENRAVO.LookupAPI {
/// <summary>
/// Exception type for errors reported by the lookup service.
/// </summary>
public class LookupAPIException : Exception { public LookupAPIException() : base() {}
public LookupAPIException(string message) : base(message) {}
public LookupAPIException(string message, Exception innerException) : base(message, innerException) {} }
}
 namespace FENRAVO.LookupAPI.Data { /// <summary>
///Data structures for the Supported Languages endpoints
/// </summary>
[DataContract]
public class SupportedLanguagesResponse : WarningError {
	[DataMember(Name = "languagePairs")]
	public Common.LanguagePair[] LanguagePairs;
}
/// <summary>
/// The source information of a term
/// </summary>
[DataContract]
public class LookupSource : WarningError {
/// <summary>
/// The source inflection
/// </summary>
[DataMember(Name = "inflection", EmitDefaultValue = true)]
public string Inflection { get; set; }
/// <summary>
/// Additional information about the term
/// </summary>
[DataMember(Name = "info", EmitDefaultValue = true)]
public string Info { get; set; }
/// <summary>
/// The source term in uninflected form
/// </summary>
[DataMember(Name = "lemma")]
public string Lemma { get; set; }
/// <summary>
/// The source phonetic information
/// </summary>
[DataMember(Name = "phonetic")]
public string Phonetic { get; set; }
/// <summary>
/// The part of speech of the source term
/// </summary>
[DataMember(Name = "pos", EmitDefaultValue = true)]
public string Pos { get; set; }
/// <summary>
/// The source term
/// </summary>
[DataMember(Name = "term")]
public string Term { get; set; }
}
/// <summary>
/// An expression of a term
/// </summary>
[DataContract]
public class Expression {
/// <summary>
/// The expression in the source language
/// </summary>
[DataMember(Name = "source", EmitDefaultValue = true)]
public string SrcExpression { get; set; }
/// <summary>
/// The expression in the target language
/// </summary>
[DataMember(Name = "target", EmitDefaultValue = true)]
public string TgtExpression { get; set; }
}
/// <summary>
/// An expression of a term containing a context
/// </summary>
[DataContract]
public class OtherExpression : Expression {
/// <summary>
/// The context of the expression
/// </summary>
[DataMember(Name = "context", EmitDefaultValue = true)]
public string Context { get; set; }
}
/// <summary>
/// The origin information of a term
/// </summary>

[DataContract]
[DebuggerDisplay("{DictId}")]
public class LookupTargetOrigin {
/// <summary>
/// The dictionary Id
/// </summary>
[DataMember(Name = "dictId")]
public string DictId { get; set; }
/// <summary>
/// The entry Id in the dictionary
/// </summary>
[DataMember(Name = "entryId")]
public string EntryId { get; set; }
}
/// <summary>
/// A translation of the source term
/// </summary>

[DataContract]
[DebuggerDisplay("{Lemma}")]
public class LookupTarget : WarningError {
/// <summary>
/// The context of the terms
/// </summary>
[DataMember(Name = "context", EmitDefaultValue = true)]
public string Context { get; set; }
/// <summary>
/// The domain of the terms
/// </summary>
[DataMember(Name = "domain", EmitDefaultValue = true)]
public string Domain { get; set; }
/// <summary>
/// A rank of the quality of the terms
/// </summary>
[DataMember(Name = "rank", EmitDefaultValue = true)]
public double? Rank { get; set; }
/// <summary>
/// The entry Id of the target
/// </summary>
[DataMember(Name = "entry_id")]
public string EntryId { get; set; }
/// <summary>
/// Information about the terms
/// </summary>
[DataMember(Name = "info", EmitDefaultValue = true)]
public string Info { get; set; }
/// <summary>
/// The translations retrieved
/// </summary>
[DataMember(Name = "invmeanings", EmitDefaultValue = true)]
public string[] InvMeanings { get; set; }
/// <summary>
/// The term in uninflected form
/// </summary>
[DataMember(Name = "lemma")]
public string Lemma { get; set; }
/// <summary>
/// The Origin to find on other dictionaries
/// </summary>
[DataMember(Name = "origin", EmitDefaultValue = true)]
public LookupTargetOrigin[] Origin { get; set; }
/// <summary>
/// Another term
/// </summary>
[DataMember(Name = "synonym", EmitDefaultValue = true)]
public string Synonym { get; set; }
/// <summary>
/// A variant of the target term
/// </summary>
[DataMember(Name = "variant", EmitDefaultValue = true)]
public string Variant { get; set; }
/// <summary>
/// The looked up expression of the source term
/// </summary>
[DataMember(Name = "expressions", EmitDefaultValue = true)]
public Expression[] Expressions { get; set; }
}
/// <summary>
/// A match of one source term
/// </summary>

[DataContract]
[DebuggerDisplay("{Source.Term} [{Source.Pos}]")]
public class LookupMatch : WarningError {
/// <summary>
/// The name of the model used for inflection
/// </summary>
[DataMember(Name = "model_name")]
public string ModelName;
/// <summary>
/// The Auto Complete Flag
/// </summary>
[DataMember(Name = "auto_complete")]
public bool AutoComplete;
/// <summary>
/// A source term
/// </summary>
[DataMember(Name = "source")]
public LookupSource Source { get; set; }
/// <summary>
/// A list of other expressions of the source term in other dictionaries, if any
/// </summary>
[DataMember(Name = "other_expressions", EmitDefaultValue = true)]
public OtherExpression[] OtherExpressions { get; set; }
/// <summary>
/// A list of translations of the source term
/// </summary>
[DataMember(Name = "targets", EmitDefaultValue = true)]
public LookupTarget[] Targets;
}
/// <summary>
/// Holds the matches of a single output.
/// </summary>
[DataContract]
public class LookupResponseOutput : WarningError {
	[DataMember(Name = "matches", EmitDefaultValue = true)]
	public LookupMatch[] Matches;
}
/// <summary>
/// Wrapper matching the "output" object nested inside each element of "outputs".
/// </summary>
[DataContract]
public class DummyLookupResponseOutput : WarningError {
	[DataMember(Name = "output", EmitDefaultValue = true)]
	public LookupResponseOutput Output;
}
/// <summary>
/// Top-level lookup response; LookupAsync reads only Outputs[0].
/// </summary>
[DataContract]
public class LookupResponse : WarningError {
	[DataMember(Name = "outputs", EmitDefaultValue = true)]
	public DummyLookupResponseOutput[] Outputs;
}
}
