// Stand-in for the vendor's server (licence, version and update server): written for this project.
// The settings it is started with.
namespace VendorServerStub
{
    public class VendorServerOptions
    {
        public string Host = "127.0.0.1";

        /// <summary>The port of the encrypted session; 0 takes a free port.</summary>
        public int Port;

        /// <summary>The port that serves the update zip; 0 takes a free port, null serves no files.</summary>
        public int? FilePort;

        /// <summary>The newest program version ("a.b.c.d") the server announces.</summary>
        public string Version = "1.0.0.0";

        /// <summary>Whether updating to Version is required.</summary>
        public bool IsRequired;

        /// <summary>The zip served on the file port; null serves nothing.</summary>
        public string UpdateZipPath;
    }
}
