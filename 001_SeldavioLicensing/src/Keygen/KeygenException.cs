/*
 * Reports a failed Keygen API request with its HTTP status and optional error. The message is the
 * error title, or else a text naming the status code.
 */
using System;
using System.Net;
using Seldavio.Keygen.API.Data;

namespace Seldavio.Licensing.Keygen;

public class KeygenException : Exception
{
    private readonly HttpStatusCode statusCode;
    private readonly Error? error;

    public KeygenException(HttpStatusCode statusCode, Error? error)
        : base(error?.Title ?? $"Keygen API request unsuccessful (http status code={statusCode})")
    {
        this.statusCode = statusCode;
        this.error = error;
    }

    public HttpStatusCode StatusCode => statusCode;

    public Error? Error => error;
}
