using System;
using System.IO;
using Newtonsoft.Json;

namespace Mivolin.Integ.Domain.RequestManagers.Responses
{
    /// <summary>
    /// The gateway's error reply: {"errorMessage":"…"}.
    /// </summary>
    public class AfterpayErrorResponse
    {
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Reads the error reply's body; without a readable JSON body the message is a general one.
        /// </summary>
        public static AfterpayErrorResponse FromWebRequestException(WebRequestException webRequestException)
        {
            AfterpayErrorResponse errorResponse = null;
            try
            {
                using (var reader = new StreamReader(webRequestException.Response.GetResponseStream()))
                    errorResponse = JsonConvert.DeserializeObject<AfterpayErrorResponse>(reader.ReadToEnd());
            }
            catch (Exception)
            {
            }
            if (errorResponse == null || string.IsNullOrEmpty(errorResponse.ErrorMessage))
                errorResponse = new AfterpayErrorResponse { ErrorMessage = "Afterpay request failed." };
            return errorResponse;
        }
    }
}
