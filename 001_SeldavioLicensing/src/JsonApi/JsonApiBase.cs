/*
 * Sends JSON:API requests through an injected HTTP client and turns the replies into typed
 * response objects. Each verb method follows the same path: BuildRequest assembles headers, query
 * parameters and a serialized body, client.Send runs the call synchronously, and HandleResponse
 * deserializes the body into a Document-derived type and sorts the outcome into success or
 * failure. GetJsonAll repeats GET calls page by page and joins every page's data into one list.
 */
using Seldavio.Keygen.API.Data;
using Seldavio.Licensing.Keygen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Seldavio.Licensing.JsonApi
{
    public class JsonApiBase
    {
        protected readonly IHttpClient client;

        public JsonApiBase(IHttpClient httpClient)
        {
            client = httpClient;
        }

        private string SerializeJson(dynamic data)
        {
            return JsonSerializer.Serialize(data);
        }

        private T DeserializeJson<T>(string data)
        {
            // A new options object is built on each call. It matches property names regardless of
            // case and reads enums from their string names.
            var options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true,
                Converters = { new JsonStringEnumConverter() }
            };
            return JsonSerializer.Deserialize<T>(data, options);
        }

        private static Uri BuildQuery(string basePath, Dictionary<string, string> queryParams)
        {
            // Assigning Query replaces any query already in basePath. The pairs are joined as
            // given, so {"a":"1","b":"2"} becomes "?a=1&b=2".
            var baseUriBuilder = new UriBuilder(new Uri(basePath))
            {
                Query = string.Join(
                    "&",
                    queryParams.Select(kvp => kvp.Key + "=" + kvp.Value))
            };
            return baseUriBuilder.Uri;
        }

        protected HttpRequest BuildRequest(string uri, HttpMethod method, Dictionary<string, string>? queryParameters, dynamic? data, KeygenAuth? auth)
        {
            // The client's default headers are copied first, then the two JSON:API headers are
            // added. Their keys are the enum names, such as "ContentType". The initializer calls
            // Add, which throws if the defaults already hold either key.
            Dictionary<string, string> headers = new Dictionary<string, string>(client.GetDefaultRequestHeaders())
            {
                { HttpRequestHeader.ContentType.ToString(), "application/vnd.api+json" },
                { HttpRequestHeader.Accept.ToString(), "application/vnd.api+json" }
            };
            if (auth != null)
            {
                // Add also throws here if a header with the same key is already present.
                headers.Add(auth.HeaderType.ToString(), auth.HeaderValue);
            }

            // With no data the request has a null body, as in GetJson and Delete.
            var serializedData = data == null ? null : SerializeJson(data);

            // A null parameter map becomes an empty one, so the request always carries a
            // dictionary.
            return new HttpRequest(method, new Uri(uri), headers, queryParameters ?? new(), serializedData);
        }

        protected JsonApiResponse<D> HandleResponse<D, T>(CompletedHttpResponse response) where D : Document<T>
        {
            try
            {
                // Errors in the body are checked before the status code. For example, a 404 whose
                // body lists errors fails with the first error's title, detail and code, and any
                // later errors are dropped. A 500 with no error list fails with a null error.
                D? parsedResponse = DeserializeJson<D>(response.Data);
                if (parsedResponse != null && parsedResponse.Errors.Count > 0)
                {
                    var error = parsedResponse.Errors[0];
                    return new JsonApiResponse<D>(
                        false, response.StatusCode, default, null,
                        new Error(error.Title, error.Detail, error.Code));
                }
                else if ((int)response.StatusCode < 200 || (int)response.StatusCode > 299)
                {
                    return new JsonApiResponse<D>(
                        false, response.StatusCode, default, null, null);
                }

                // This is a success, but the parsed document can still be null, for example when
                // the body deserializes to null.
                return new JsonApiResponse<D>(true, response.StatusCode, parsedResponse, null, null);
            }
            catch (Exception ex)
            {
                // Any exception raised while handling, including a JSON parse failure, becomes a
                // failure that carries the exception and a default status code.
                return new JsonApiResponse<D>(false, default, default, ex, null);
            }
        }

        public JsonApiResponse<D> GetJson<D, T>(string uri, Dictionary<string, string>? queryParameters, KeygenAuth? auth) where D : Document<T>
        {
            var request = BuildRequest(uri, HttpMethod.Get, queryParameters, null, auth);
            var response = client.Send(request);
            return HandleResponse<D, T>(response);
        }

        /// <summary>
        /// This overload uses plain Document&lt;T&gt; as the document type.
        /// </summary>
        public JsonApiResponse<Document<T>> GetJson<T>(string uri, Dictionary<string, string>? queryParameters, KeygenAuth? auth)
        {
            return GetJson<Document<T>, T>(uri, queryParameters, auth);
        }

        public JsonApiResponse<D> PostJson<D, T>(string uri, Dictionary<string, string>? queryParameters, dynamic data, KeygenAuth? auth) where D : Document<T>
        {
            var request = BuildRequest(uri, HttpMethod.Post, queryParameters, data, auth);
            var response = client.Send(request);
            return HandleResponse<D, T>(response);
        }

        public JsonApiResponse<Document<T>> PostJson<T>(string uri, Dictionary<string, string>? queryParameters, dynamic data, KeygenAuth? auth)
        {
            return PostJson<Document<T>, T>(uri, queryParameters, data, auth);
        }

        public JsonApiResponse<Document<T>> PatchJson<T>(string uri, Dictionary<string, string>? queryParameters, dynamic data, KeygenAuth? auth)
        {
            var request = BuildRequest(uri, new HttpMethod("PATCH"), queryParameters, data, auth);
            var response = client.Send(request);
            return HandleResponse<Document<T>, T>(response);
        }

        public JsonApiResponse<Document<T>> PutJson<T>(string uri, Dictionary<string, string>? queryParameters, dynamic data, KeygenAuth? auth)
        {
            var request = BuildRequest(uri, HttpMethod.Put, queryParameters, data, auth);
            var response = client.Send(request);
            return HandleResponse<Document<T>, T>(response);
        }

        public void Delete(string uri, KeygenAuth auth)
        {
            var request = BuildRequest(uri, HttpMethod.Delete, null, null, auth);
            var response = client.Send(request);
            // The handled result is discarded, so a failed delete is not reported to the caller.
            HandleResponse<Document<string>, string>(response);
        }

        public IList<T> GetJsonAll<T>(string uri, Dictionary<string, string>? queryParameters, KeygenAuth? auth)
        {
            // The caller's map is copied so the paging keys are not written into it. Any page keys
            // the caller passed are overwritten.
            var queryParams = new Dictionary<string, string>();
            if (queryParameters != null)
            {
                queryParams = new Dictionary<string, string>(queryParameters);
            }
            queryParams["page[size]"] = "100";
            queryParams["page[number]"] = "1";
            var aggregatedList = new List<T>();

            var request = BuildRequest(uri, HttpMethod.Get, queryParams, null, auth);
            var response = client.Send(request);

            var parsedResponse = HandleResponse<PaginatedDocument<IList<T>>, IList<T>>(response).GetOrThrow();
            aggregatedList.AddRange(parsedResponse.Data);
            // The page count comes from the first response. If it reports 3, pages 2 and 3 are
            // fetched next. A count of 1 or less skips the loop.
            int pageCount = parsedResponse.Links.Meta.Pages;
            for (int pageNum = 2; pageNum <= pageCount; pageNum++)
            {
                // The same map is updated for each page, and a fresh request is built from it each
                // time.
                queryParams["page[number]"] = pageNum.ToString();

                request = BuildRequest(uri, HttpMethod.Get, queryParams, null, auth);
                response = client.Send(request);
                parsedResponse = HandleResponse<PaginatedDocument<IList<T>>, IList<T>>(response).GetOrThrow();
                aggregatedList.AddRange(parsedResponse.Data);
            }
            return aggregatedList;

        }

    }

}
