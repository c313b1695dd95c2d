/*
 * Runs NannyService calls against the backend started in-process by BackendFixture, which xUnit
 * creates once for the test class and disposes after the last test. The tests cover log-in
 * followed by selecting the organization, a refused password, and the forgot-password answer for
 * an unknown address.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Common.SoldeDex.Enums;
using Microsoft.AspNetCore.Builder;
using Parents.SoldeDex.Communication;
using Parents.SoldeDex.Communication.RestService.Exceptions;
using ParentsBackend;
using Xunit;

namespace Communication.Tests
{
    /// <summary>
    /// The backend runs in-process on a free loopback port with the data written here; the proxy
    /// setting points NannyService at it.
    /// </summary>
    public class BackendFixture : IDisposable
    {
        /// <summary>
        /// The e-mail contains "+" and the password contains "&amp;" and a space, characters that
        /// change meaning in URL-encoded data unless they are escaped, so a successful log-in shows
        /// they reach the server intact.
        /// </summary>
        private const string Data = @"{
  ""organizations"": [ { ""id"": 7, ""name"": ""De Regenboog"", ""city"": ""Utrecht"" } ],
  ""parents"": [ { ""password"": ""p&ss word"", ""organization_ids"": [ 7 ],
                   ""profile"": { ""id"": 21, ""email"": ""a+b@example.org"", ""first_name"": ""Anna"" } } ]
}";

        /// <summary>
        /// The file already exists once GetTempFileName returns; Dispose deletes it.
        /// </summary>
        private readonly string _dataFile = Path.GetTempFileName();

        public BackendFixture()
        {
            File.WriteAllText(_dataFile, Data);
            // Binding to port 0 lets the system choose a free loopback port, which is released
            // again for the backend to use.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Server = Backend.Start(port, _dataFile);
            Environment.SetEnvironmentVariable("PARENTS_PROXY_URL", $"http://127.0.0.1:{port}/index.php/");
        }

        public WebApplication Server { get; }

        public void Dispose()
        {
            // Waits for the server to shut down before its data file is removed.
            Server.DisposeAsync().AsTask().Wait();
            File.Delete(_dataFile);
        }
    }

    public class NannyServiceTests : IClassFixture<BackendFixture>
    {
        /// <summary>
        /// xUnit creates a class instance per test, so each test gets a fresh service.
        /// </summary>
        private readonly NannyService _service = new NannyService(RootApplications.SoldeDex, "en", "Default");

        /// <summary>
        /// Taking the fixture makes xUnit start the backend before any test here runs; the instance
        /// itself is not used.
        /// </summary>
        public NannyServiceTests(BackendFixture backend)
        {
        }

        [Fact]
        public void LogsInAndReadsTheParentOfTheOrganization()
        {
            var login = _service.Login("a+b@example.org", "p&ss word");
            var organization = login.Organizations.Single();

            // The organization URL from the first log-in must be set before the second log-in to
            // that organization.
            _service.SetOrganizationHost(organization.Url);
            var parent = _service.LoginToTargetServer(organization.Id);

            Assert.Equal(21, parent.Id);
            Assert.Equal("Anna", parent.FirstName);
            // The second log-in also stores the parent's id on the service.
            Assert.Equal(21, _service.Id);
        }

        [Fact]
        public void WrongPasswordGivesUnauthorized()
        {
            // A refused log-in surfaces as a ResponseException carrying the HTTP status, not as a
            // result object.
            var error = Assert.Throws<ResponseException>(() => _service.Login("a+b@example.org", "wrong"));

            Assert.Equal(HttpStatusCode.Unauthorized, error.StatusCode);
        }

        [Fact]
        public void ForgotPasswordOfAnUnknownAddressGivesTheServersError()
        {
            // An unknown address does not throw; the server's refusal comes back with Success
            // false and its message.
            var answer = _service.GetForgotPassword("nobody@example.org");

            Assert.False(answer.Success);
            Assert.Equal("No account with this e-mail address", answer.Message);
        }
    }
}
