// Stand-in for the app's server: its in-memory state, loaded from the JSON data file (snake_case
// keys, the Communication models for the records the app sees).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Parents.SoldeDex.Communication.Models;

namespace ParentsBackend
{
    public class Store
    {
        private static readonly JsonSerializerSettings FileSettings = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { NamingStrategy = new SnakeCaseNamingStrategy() }
        };

        private readonly Dictionary<string, int> _sessions = new Dictionary<string, int>();

        public List<OrganizationRecord> Organizations { get; set; } = new List<OrganizationRecord>();
        public List<ParentRecord> Parents { get; set; } = new List<ParentRecord>();
        public List<SalutationModel> Salutations { get; set; } = new List<SalutationModel>();
        public RegisterModel Invite { get; set; }
        public Dictionary<string, List<LocationModel>> Locations { get; set; } = new Dictionary<string, List<LocationModel>>();

        [JsonIgnore] public List<string> PasswordResetMails { get; } = new List<string>();
        [JsonIgnore] public List<SendReportRequest> Reports { get; } = new List<SendReportRequest>();

        public static Store Load(string path)
        {
            return JsonConvert.DeserializeObject<Store>(File.ReadAllText(path), FileSettings);
        }

        public ParentRecord FindParent(string email)
        {
            return Parents.FirstOrDefault(p => string.Equals(p.Profile.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        public string OpenSession(ParentRecord parent)
        {
            lock (_sessions)
            {
                string token = Guid.NewGuid().ToString("N");
                _sessions[token] = parent.Profile.Id;
                return token;
            }
        }

        /// <summary>
        /// The parent whose bearer token the request carries, or null.
        /// </summary>
        public ParentRecord ParentOf(HttpRequest request)
        {
            string header = request.Headers.Authorization.ToString();
            const string scheme = "Bearer ";
            if (!header.StartsWith(scheme, StringComparison.OrdinalIgnoreCase))
                return null;
            lock (_sessions)
            {
                if (!_sessions.TryGetValue(header.Substring(scheme.Length).Trim(), out int id))
                    return null;
                return Parents.FirstOrDefault(p => p.Profile.Id == id);
            }
        }

        public void CloseSessions(ParentRecord parent)
        {
            lock (_sessions)
            {
                foreach (var token in _sessions.Where(s => s.Value == parent.Profile.Id).Select(s => s.Key).ToList())
                    _sessions.Remove(token);
            }
        }
    }

    /// <summary>
    /// An organisation with what its server answers about itself.
    /// </summary>
    public class OrganizationRecord : OrganizationModel
    {
        public string About { get; set; }
        public string Disclaimer { get; set; }
        public GetThemeResponse Theme { get; set; }
    }

    /// <summary>
    /// A parent account: the profile the app reads, the password, the organisations the parent
    /// belongs to, the organisations whose disclaimer the parent accepted and the push tokens.
    /// </summary>
    public class ParentRecord
    {
        public string Password { get; set; }
        public List<int> OrganizationIds { get; set; } = new List<int>();
        public List<int> AgreedDisclaimers { get; set; } = new List<int>();
        public List<Dictionary<string, string>> PushTokens { get; set; } = new List<Dictionary<string, string>>();
        public UserModel Profile { get; set; }
    }
}
