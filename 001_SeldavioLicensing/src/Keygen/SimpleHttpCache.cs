/*
 * Keeps completed HTTP responses in memory keyed by request and can write them to a JSON file and
 * read them back. Set stops admitting new keys once the count reaches maxSize. TryGet and Get
 * return an entry only if its Date header is less than 20 days old. Expired entries are not
 * removed and still count toward the limit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Seldavio.Licensing.JsonApi;
using Seldavio.Toolbox;

namespace Seldavio.Licensing.Keygen;

/// <summary>
/// Caches a specified number of http requests using a dictionary.
/// </summary>
public class SimpleHttpCache : IHttpCache
{
    private Dictionary<HttpRequest, CompletedHttpResponse> cache = new();

    private int maxSize;

    public SimpleHttpCache(int maxSize = 30)
    {
        this.maxSize = maxSize;
    }

    private const int VALID_NUM_DAYS = 20;

    public void Clear()
    {
        cache.Clear();
    }

    public void Delete(HttpRequest key)
    {
        if (cache.ContainsKey(key))
        {
            cache.Remove(key);
        }
    }

    public CompletedHttpResponse Get(HttpRequest key)
    {
        var maybeValue = TryGet(key);
        if (!maybeValue)
        {
            // Both a missing key and an expired or undated entry end up here.
            throw new KeyNotFoundException();
        }

        return maybeValue.Value;
    }

    private bool ValidateDate(CompletedHttpResponse response)
    {
        if (!response.Headers.ContainsKey("Date"))
        {
            return false;
        }

        var headerValue = response.Headers["Date"];
        try
        {
            // An unparseable header yields null, and null plus the span stays null, so the
            // comparison is false and the entry counts as expired.
            var dateAttempt = ParseDateHeader(headerValue);

            var validCutoff = TimeSpan.FromDays(VALID_NUM_DAYS);

            // Example: a response dated 19 days ago passes, and one dated 21 days ago fails. Both
            // sides are in local time.
            return DateTime.Now < (dateAttempt + validCutoff);
        }
        catch (Exception)
        {
            return false;
        }
    }

    private DateTime? ParseDateHeader(string dateHeaderValue)
    {
        const string format = "ddd, dd MMM yyyy HH':'mm':'ss 'GMT'";
        // Expects the RFC 1123 layout with a literal GMT suffix, which is read as UTC and then
        // converted to local time to match DateTime.Now.
        if (DateTime.TryParseExact(
                dateHeaderValue, format, CultureInfo.InvariantCulture.DateTimeFormat,
                DateTimeStyles.AssumeUniversal, out DateTime date))
        {
            return date.ToLocalTime();
        }

        return null;
    }

    public OperationResult<ZenonEmpty> LoadFromDisk(string filepath)
    {
        try
        {
            var contents = File.ReadAllText(filepath, Encoding.UTF8);

            var data =
                JsonSerializer.Deserialize<List<KeyValuePair<HttpRequest, CompletedHttpResponse>>>(contents);

            cache = new Dictionary<HttpRequest, CompletedHttpResponse>();

            // If the file holds duplicate keys, the last value wins, and maxSize is not applied to
            // loaded entries.
            foreach (var kvp in data)
            {
                cache[kvp.Key] = kvp.Value;
            }

            return ZenonEmpty.Empty.AsSuccess();
        }
        catch
        {
            // The failure carries no message, so callers only learn that reading or parsing
            // failed.
            return OperationResult<ZenonEmpty>.GetFail((TString)null);
        }
    }

    public OperationResult<ZenonEmpty> SaveToDisk(string filepath)
    {
        try
        {
            // Saved as a list of key/value pairs, the same shape LoadFromDisk reads back.
            var data = JsonSerializer.Serialize(cache.ToList());

            File.WriteAllText(filepath, data, Encoding.UTF8);

            return ZenonEmpty.Empty.AsSuccess();
        }
        catch
        {
            return OperationResult<ZenonEmpty>.GetFail((TString)null);
        }
    }

    public void Set(HttpRequest key, CompletedHttpResponse value)
    {
        // Don't add if cache is too big
        if (cache.Count >= maxSize && !cache.ContainsKey(key))
        {
            return;
        }

        // An existing key is always overwritten, even when the cache is full.
        cache[key] = value;
    }

    public OperationResult<CompletedHttpResponse> TryGet(HttpRequest key)
    {
        if (cache.ContainsKey(key))
        {
            if (ValidateDate(cache[key]))
            {
                return cache[key].AsSuccess();
            }
        }

        return OperationResult<CompletedHttpResponse>.GetFail((TString)null);
    }
}
