// Part of the Clients.* replacements: builds the RestSharp responses that the client libraries answer,
// and reads the services' data files beside the assembly.
using System;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using RestSharp;

namespace Clients
{
    internal static class RestResponses
    {
        /// <summary>
        /// Only Data is set here, so Content stays null, whereas RestSharp fills Content with the
        /// raw body it receives.
        /// </summary>
        public static RestResponse<T> Of<T>(T data, HttpStatusCode statusCode = HttpStatusCode.OK) =>
            new RestResponse<T>(new RestRequest())
            {
                Data = data,
                StatusCode = statusCode,
                ResponseStatus = ResponseStatus.Completed
            };

        public static T LoadData<T>(string fileName) => JsonConvert.DeserializeObject<T>(File.ReadAllText(
            Path.Combine(Path.GetDirectoryName(new Uri(typeof(RestResponses).Assembly.CodeBase).LocalPath), fileName)));
    }
}
