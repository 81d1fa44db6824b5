using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;

using FENRAVO.Common.APIService.Data;

 namespace FENRAVO.Common { /// <summary>
/// A source and a target language the service translates between
/// </summary>
[DataContract]
public class LanguagePair {
	[DataMember(Name = "source")]
	public string Source { get; set; }
	[DataMember(Name = "target")]
	public string Target { get; set; }
}}
 namespace FENRAVO.Common.APIService.Data { /// <summary>
/// The base of every response: the warning and error the service reports
/// </summary>
[DataContract]
public class WarningError {
	[DataMember(Name = "warning", EmitDefaultValue = false)]
	public string Warning { get; set; }
	[DataMember(Name = "error", EmitDefaultValue = false)]
	public string Error { get; set; }
}}
 namespace FENRAVO.Common.APIService { public class ServerSettings {
/// <summary>
/// The server's base address, such as http://127.0.0.1:5080/
/// </summary>
public string BaseAddress { get; set; }
/// <summary>
/// The API key sent with every request
/// </summary>
public string APIKey { get; set; }
}}
 namespace FENRAVO.Common.APIService { public abstract class APIServiceBase {
/// <summary>
/// The server this service calls
/// </summary>
protected ServerSettings ServerSettings { get; private set; }
/// <summary>
/// The client for the service's requests
/// </summary>
protected HttpClient Client { get; private set; }
/// <summary>
/// The client for the service's properties, such as its language pairs
/// </summary>
protected HttpClient PropertiesClient { get; private set; }

/// <summary>
/// Create a new service instance.
/// </summary>
public APIServiceBase(ServerSettings serverSettings) {
	this.ServerSettings = serverSettings;
	this.Client = new HttpClient();
	this.PropertiesClient = new HttpClient();
}

/// <summary>
/// The address of path on the server, with the key as its query string
/// </summary>
protected string GetRequestUri(string path) {
	return this.ServerSettings.BaseAddress.TrimEnd('/') + "/" + path + "?key=" + Uri.EscapeDataString(this.ServerSettings.APIKey);
}

/// <summary>
/// A request to path, with query appended to its query string
/// </summary>
protected HttpRequestMessage CreateRequestMessage(string path, HttpMethod method, HttpContent content, string query) {
	return new HttpRequestMessage(method, this.GetRequestUri(path) + query) { Content = content };
}

/// <summary>
/// The exception for a failed response: the error its body gives, else its status
/// </summary>
public static async Task<Exception> TryToExtractInfoFromErrorResponse(HttpResponseMessage response) {
	string error = null;
	try { error = (await response.ReadJSONAsync<WarningError>().ConfigureAwait(false))?.Error; } catch (SerializationException) {}
	return new HttpRequestException(string.IsNullOrEmpty(error) ? (int)response.StatusCode + " " + response.ReasonPhrase : error, null, response.StatusCode);
}
}}
 namespace FENRAVO.Common.APIService { public class QueryStringFormatter {
private readonly List<string> pairs = new List<string>();

/// <summary>
/// Adds name=value, the value escaped; a null value is left out
/// </summary>
public void Add(string name, string value) {
	if (value != null) this.pairs.Add(name + "=" + Uri.EscapeDataString(value));
}

/// <summary>
/// The pairs joined by "&amp;"
/// </summary>
public override string ToString() {
	return string.Join("&", this.pairs);
}
}}
 namespace FENRAVO.Common.APIService { public static class HttpResponseMessageExtensions {
internal static async Task<T> ReadJSONAsync<T>(this HttpResponseMessage response) {
	return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(await response.Content.ReadAsStreamAsync().ConfigureAwait(false));
}

/// <summary>
/// Reads the body into T; throws when it is not such JSON or reports an error
/// </summary>
public static async Task<T> ReadAsValidJSONWarningErrorAsync<T>(this HttpResponseMessage response) where T : WarningError {
	T result;
	try { result = await response.ReadJSONAsync<T>().ConfigureAwait(false); }
	catch (SerializationException e) { throw new HttpRequestException("The response is not valid JSON: " + e.Message, e, response.StatusCode); }
	if (!string.IsNullOrEmpty(result.Error)) throw new HttpRequestException(result.Error, null, response.StatusCode);
	return result;
}
}}
