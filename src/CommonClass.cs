/*
 * Opens connections to the database configured as LMR and saves QR codes as PNG files. GetLMR
 * opens a new connection on every call and records it per thread, so GetLMRClose closes only the
 * latest one opened on the calling thread.
 */
namespace CommonClass
{
    using QRCoder;
    using System;
    using System.Configuration;
    using System.Data.SqlClient;
    using System.IO;

    public class myConnection
    {
        /// <summary>
        /// Once GetLMR is called again on the same thread, the earlier connection is no longer
        /// tracked here.
        /// </summary>
        [ThreadStatic]
        private static SqlConnection last;

        public static SqlConnection GetLMR()
        {
            last = new SqlConnection(ConfigurationManager.ConnectionStrings["LMR"].ConnectionString);
            last.Open();
            return last;
        }

        public static void GetLMRClose()
        {
            if (last != null)
            {
                last.Close();
            }
        }
    }

    public class dbConn
    {
    }

    public class QRCode
    {
        public void save_QrCode(string quot_no)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["QRCodeFolder"]);
            Directory.CreateDirectory(folder);
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(quot_no, QRCodeGenerator.ECCLevel.Q))
            {
                // The file is named after the encoded text, so saving the same text again
                // overwrites the earlier file.
                File.WriteAllBytes(Path.Combine(folder, quot_no + ".png"), new PngByteQRCode(data).GetGraphic(10));
            }
        }
    }
}
