namespace WelviMex.Common
{
    public class LicenseResponseCl
    {
        /// <summary>
        /// The first value is 0 and the rest are numbered implicitly in declaration order, so
        /// inserting or reordering members shifts the numeric values of all later ones.
        /// </summary>
        public enum eLicServerResponse
        {
            eDummy = 0,     // Nur im Dongle und bei der Generierung verwenden!

            eNewLic,  // Neuer Lizenv-Code wurde gesendet, falls ein alter Code vorhanden war, so ist dieser Code abgelaufen!
            eRenewLic,  // Die Anzahl der Aktivierungen des alten Codes wurde um eins erhöht
            // aber wenn möglich einen neuen Code anfordern!

            eCodeInvalid,  // Der Code ist/war für das Produkt gültig, wird aber gerade gefälscht
            eCodeExhausted,  // Die Anzahl der Aktivierungen für den Code wurde überschritten
            // Muß erst in der Datenbank geändert werden, oder neuer Code wird angefordert.
            // Kann auch auftreten wenn nichts gefälscht wird.
            // Der Code ist möglicherweise nicht für das Produkt verwendbar -> keine Fälschung
            eWrongProduct,

            eHttpStatusNotFoundOnServer,     // Web-Server existiert, die Seite nicht
            eHttpStatusCodeServiceUnavail,   // Serverdienst nicht zu erreichen (nur zu bestimmten Zeiten verfügbar?)
            eHttpStatusCodeUndef,            // nicht identifizierter HTML-Status-Code
            eUndefHttpError,                 // irgendwas mit dem Webzugriff ist schiefgelaufen
            eServerNotFound,                 // Der Server wurde im Internet nicht gefunden
            eSSLError,

            eInvalidResponseFile,   // die Antwortdatei ist nicht in Ordnung
            eInvalidLicense,        // Die Lizenz im Dongle ist nicht gültig
            eExceptionInClient      // in Basic.LicenseClient war eine Ausnahme
        }

        /// <summary>
        /// Starts as eDummy so that a response object that was never filled in does not report
        /// success.
        /// </summary>
        eLicServerResponse _eLicResult = eLicServerResponse.eDummy;
        string _licenseCode = "";
        string _errorMsg = "";

        /// <summary>
        /// The setter accepts any value; no check ties License or ErrorMsg to the result kind.
        /// </summary>
        public eLicServerResponse LicResult { get => _eLicResult; set => _eLicResult = value; }
        public string License { get => _licenseCode; set => _licenseCode = value; }
        public string ErrorMsg { get => _errorMsg; set => _errorMsg = value; }

        /// <summary>
        /// Only eNewLic and eRenewLic count as success; every other value, including the initial
        /// eDummy, is treated as failure by callers of this property.
        /// </summary>
        public bool IsResultSuccess => _eLicResult == eLicServerResponse.eNewLic
                                    || _eLicResult == eLicServerResponse.eRenewLic;
    }
}
