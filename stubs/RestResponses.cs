// Part of the Clients.* replacements: builds the RestSharp responses that the client libraries answer.
using System.Net;
using RestSharp;

namespace Clients
{
    internal static class RestResponses
    {
        public static RestResponse<T> Of<T>(T data, HttpStatusCode statusCode = HttpStatusCode.OK) =>
            new RestResponse<T>(new RestRequest())
            {
                Data = data,
                StatusCode = statusCode,
                ResponseStatus = ResponseStatus.Completed
            };
    }
}
