/*
 * Requests a license from activation web services over HTTPS and turns the server's reply into a
 * LicenseResponseCl. GetLicFromServersAsync builds one request, then tries a fixed list of servers
 * in order, each through a fresh HttpClient with a share of the total timeout. It moves on only
 * when the result code marks a connection-level failure. WriteReqAndReadRespAsync sends the
 * request as a JSON PUT and maps the decoded reply, the HTTP status or the exception into the
 * result. GenLicenseRequestJson and ConvertResponseFromJson offer the same request building and
 * reply conversion as plain JSON strings, outside the HTTP path.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using ActivationServer.DataTypes;
using Newtonsoft.Json;
using System.Threading.Tasks;
using WelviMex.Basic;

/// <summary>
/// This class requests license codes from our servers hosting our activation web services.
/// It is loosely based on this MS-Manual:  http://www.asp.net/web-api/overview/web-api-clients/calling-a-web-api-from-a-net-client
/// </summary>
namespace WelviMex.Common
{
    public class LicenseHttpClient
    {
        public LicenseHttpClient()
        {
            _ErrorMsgs = "";
        }

        /// <summary>
        /// Collects failure text from each server tried, one url-&gt;message line per failed reply;
        /// it is only appended to, so reusing an instance keeps earlier text.
        /// </summary>
        public string ErrorMsgs
        {
            get { return _ErrorMsgs; }
            private set
            {
                _ErrorMsgs = value;
            }
        }
        private string _ErrorMsgs;

        /// <summary>
        /// With the default 180 seconds and three servers, each server gets 180/3 = 60 seconds;
        /// integer division drops the remainder, so 200 gives 66 seconds each.
        /// </summary>
        public async Task<LicenseResponseCl> GetLicFromServersAsync(int product, string sHwID, string key, int timeOutSecAll = 180)
        {
            var licenseRequest = CreateLicenseRequestFromInputParams(product, sHwID, key);

            LicenseResponseCl licResp = null;

            string[] urls = new string[] {@"https://activate1.mvrnet.de", @"https://activate2.mvrnet.de", @"https://activate3.mvrnet.de" };

            // This loop will fetch the license from our server list, starting with the first one.
            // If we do not get a connection, it will try the 2nd, ..
            foreach (string url in urls)
            {
                try
                { 
                    licResp = await CreateManagedHttpClientResponse(url, timeOutSecAll/urls.Length, licenseRequest);
                
                    // Codes at or after eServerNotFound in the enum order count as an unreachable
                    // server: the text is logged and the next server tried, while any earlier code
                    // ends the loop and is returned as is.
                    if (licResp.LicResult >= LicenseResponseCl.eLicServerResponse.eServerNotFound)
                    {
                        ErrorMsgs += url + "->" + licResp.ErrorMsg + "\r\n";
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    // Control then reaches the break below, so no further server is tried after an
                    // exception.
                    ErrorMsgs += ex.ToString();         // get errorMsgs
                }

                break;
            }
            
            // When every server fails at connection level, this holds the last server's response.
            return licResp;
        }

        /// <summary>
        /// A new client is made per attempt so each server gets its own base address and timeout.
        /// </summary>
        private static async Task<LicenseResponseCl> CreateManagedHttpClientResponse(string url, int timeOutSec, LicenseRequest request)
        {
            var client = new HttpClient();
            SetupManagedHttpClient(url, timeOutSec, client);

            return await WriteReqAndReadRespAsync(client, request);
        }

        private static async Task<LicenseResponseCl> WriteReqAndReadRespAsync(System.Net.Http.HttpClient client, LicenseRequest licenseRequest)
        {
            // Starts as an empty response so each failure branch below only fills in LicResult and
            // ErrorMsg.
            var licResp = new LicenseResponseCl();

            try
            { 
                //...and try to receive response
                HttpResponseMessage response = await client.PutAsJsonAsync(@"/api/values", licenseRequest);

                //according to MS manual here the cooperation between client and server is finished..
                //..but the server execution, followed here, might run longer...

                if (response.IsSuccessStatusCode)
                {
                    // A failure while reading or converting the body lands in the general catch
                    // below as eUndefHttpError.
                    var licenseResponse = await response.Content.ReadAsAsync<LicenseResponse>();
                    licResp = convertResponseToNetResponse(licenseResponse);
                    return licResp;
                }
                else
                {
                    // Non-success statuses leave License unset, and only the unspecified case
                    // copies the reason phrase, so 404 and 503 carry no ErrorMsg.
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.NotFound:
                            licResp.LicResult = LicenseResponseCl.eLicServerResponse.eHttpStatusNotFoundOnServer; // specific error: 404
                            break;
                        case System.Net.HttpStatusCode.ServiceUnavailable:
                            licResp.LicResult = LicenseResponseCl.eLicServerResponse.eHttpStatusCodeServiceUnavail;
                            break;
                        default:
                            licResp.LicResult = LicenseResponseCl.eLicServerResponse.eHttpStatusCodeUndef;
                            licResp.ErrorMsg = response.ReasonPhrase;
                            break;
                    }
                }
            }
            catch (HttpRequestException hre)
            {
                // Classifies by the exception's numeric HResult only; any other value becomes
                // eUndefHttpError.
                switch (hre.HResult)
                {
                    case -2147467259:   // "No es posible resolver el host remoto especificado." (in Spanish)
                        licResp.LicResult = LicenseResponseCl.eLicServerResponse.eServerNotFound;
                        break;
                    case -2146233087:           // SSL/TLS errors
                        licResp.LicResult = LicenseResponseCl.eLicServerResponse.eSSLError;
                        break;
                    default:
                        licResp.LicResult = LicenseResponseCl.eLicServerResponse.eUndefHttpError;
                        break;
                }
                // Appends the HResult in brackets, for example a message followed by
                // [-2146233087], so the code can be read back from the text.
                licResp.ErrorMsg = hre.Message + $@"[{hre.HResult}]";
            }
            catch (Exception ex)
            {
                licResp.LicResult = LicenseResponseCl.eLicServerResponse.eUndefHttpError;
                licResp.ErrorMsg = ex.Message;
            }

            return licResp;
        }

        /// <summary>
        /// Serialises, with Json.NET, the same request object that the HTTP path sends, so a
        /// request can be carried without a connection.
        /// </summary>
        public static string GenLicenseRequestJson(int nProduct, string sHwID, string sSerNo)
        {
            return JsonConvert.SerializeObject(CreateLicenseRequestFromInputParams(nProduct, sHwID, sSerNo));
        }

        private static LicenseRequest CreateLicenseRequestFromInputParams(int product, string hardwareId, string serialNumber)
        {
            return new LicenseRequest()
            {
                Product = product,
                HardwareID = hardwareId,
                SerialNumber = serialNumber
            };
        }

        /// <summary>
        /// Copies the license text unchanged and maps each server result code onto the client value
        /// of the same name; any code not listed falls back to eDummy.
        /// </summary>
        private static LicenseResponseCl convertResponseToNetResponse(LicenseResponse licResp)
        {
            var r = new LicenseResponseCl();

            r.License = licResp.License;

            switch (licResp.LicResult)
            {
                case LicenseResponse.eLicResult.eDummy:
                    r.LicResult = LicenseResponseCl.eLicServerResponse.eDummy;
                    break;
                case LicenseResponse.eLicResult.eNewLic:
                    r.LicResult = LicenseResponseCl.eLicServerResponse.eNewLic;
                    break;
                case LicenseResponse.eLicResult.eRenewLic:
                    r.LicResult = LicenseResponseCl.eLicServerResponse.eRenewLic;
                    break;
                case LicenseResponse.eLicResult.eCodeInvalid:
                    r.LicResult = LicenseResponseCl.eLicServerResponse.eCodeInvalid;
                    break;
                case LicenseResponse.eLicResult.eCodeExhausted:
                    r.LicResult = LicenseResponseCl.eLicServerResponse.eCodeExhausted;
                    break;
                case LicenseResponse.eLicResult.eWrongProduct:
                    r.LicResult = LicenseResponseCl.eLicServerResponse.eWrongProduct;
                    break;
                default:
                    r.LicResult = LicenseResponseCl.eLicServerResponse.eDummy;
                    break;
            }

            return r;
        }

        /// <summary>
        /// Any failure is reported as eInvalidResponseFile with the full exception text, whether
        /// the JSON is malformed or is the text null, which deserialises to null and then fails in
        /// the conversion.
        /// </summary>
        public static LicenseResponseCl ConvertResponseFromJson(string jsonResponse)
        {
            LicenseResponseCl netResponse;

            try
            {
                var srvResponse = JsonConvert.DeserializeObject<LicenseResponse>(jsonResponse);
                netResponse = convertResponseToNetResponse(srvResponse);
            }
            catch (Exception ex)
            {
                netResponse = new LicenseResponseCl();
                netResponse.LicResult = LicenseResponseCl.eLicServerResponse.eInvalidResponseFile;
                netResponse.ErrorMsg = ex.ToString();
            }

            return netResponse;
        }

        /// <summary>
        /// Clears the default Accept headers before adding application/json so only JSON is
        /// requested; the request path /api/values is resolved against the base address set here.
        /// </summary>
        private static void SetupManagedHttpClient(string url, int timeOutSec, HttpClient client)
        {
            client.BaseAddress = new Uri(url);
            client.Timeout = TimeSpan.FromSeconds(timeOutSec);
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }
    }
}
