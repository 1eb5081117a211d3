/*
 * Turns a JSON:API response into either its value or a failure: GetOrThrow throws, and
 * ToOperationResult returns a failed OperationResult that carries a message.
 */
using System;
using Seldavio.Licensing.JsonApi;
using Seldavio.Toolbox;

namespace Seldavio.Licensing.Keygen;

public static class JsonApiResponseExtensions
{
    /// <summary>
    /// On failure, a stored exception is rethrown first; otherwise a KeygenException is built from
    /// the HTTP code (the default status when it is missing) and the error object.
    /// </summary>
    public static T GetOrThrow<T>(this JsonApiResponse<T> response)
    {
        if (response.Success)
        {
            return response.Value;
        }
        else if (response.Exception != null)
        {
            throw response.Exception;
        }
        else
        {
            throw new KeygenException(response.HttpCode ?? default, response.Error);
        }
    }

    public static OperationResult<TRes> ToOperationResult<TRes, TSource>(
        this JsonApiResponse<TSource> response,
        Func<TSource, TRes> valueSelector)
    {
        // Failure messages are chosen in this order: the error title, then the exception message,
        // then the HTTP code, then a generic text. The first two come in the reverse order to
        // GetOrThrow.
        if (response.Success)
        {
            return valueSelector(response.Value).AsSuccess();
        }
        else if (response.Error != null)
        {
            return response.Error.Title.AsFail<TRes>();
        }
        else if (response.Exception != null)
        {
            return response.Exception.Message.AsFail<TRes>();
        }
        else if (response.HttpCode != null)
        {
            return $"Invalid response (http code {response.HttpCode.Value})".AsFail<TRes>();
        }
        else
        {
            return "Invalid response (unknown reason)".AsFail<TRes>();
        }
    }
}
