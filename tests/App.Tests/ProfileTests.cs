using System.Linq;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The parent's own profile and what hangs off it: the profile update, the password, the
    /// children's addresses and the contact persons.
    /// </summary>
    public class ProfileTests
    {
        private const string Data = @"{
  ""organizations"": [ { ""id"": 1, ""name"": ""De Regenboog"", ""city"": ""Utrecht"" } ],
  ""parents"": [
    { ""password"": ""secret1"", ""organization_ids"": [ 1 ], ""agreed_disclaimers"": [ 1 ],
      ""profile"": { ""id"": 11, ""email"": ""anna@example.org"", ""first_name"": ""Anna"", ""last_name"": ""Jansen"", ""gender"": 1,
        ""date_birth"": ""1988-04-12"", ""street"": ""Oudegracht"", ""house_number"": ""12"", ""zipcode"": ""3511 AB"", ""city"": ""Utrecht"",
        ""mobile"": ""0612345678"", ""nationality"": ""Dutch"", ""cities"": [ ""Utrecht"" ], ""nationalities"": [ ""Dutch"" ] } }
  ],
  ""children"": [
    { ""parent_ids"": [ 11 ], ""organization_id"": 1, ""profile"": { ""id"": 101, ""first_name"": ""Lotte"", ""last_name"": ""Jansen"" } },
    { ""parent_ids"": [ 11 ], ""organization_id"": 1, ""profile"": { ""id"": 105, ""first_name"": ""Daan"", ""last_name"": ""Jansen"" } }
  ],
  ""roles"": [ { ""id"": 1, ""name"": ""Grandparent"" }, { ""id"": 2, ""name"": ""Neighbour"" } ],
  ""contact_persons"": [
    { ""id"": 1, ""parent_id"": 11, ""relation_id"": ""1"", ""role_name"": ""Grandparent"", ""first_name"": ""Joke"", ""last_name"": ""Jansen"",
      ""city"": ""Utrecht"", ""phone"": ""0301234567"", ""gender"": ""1"", ""can_bring"": ""1"", ""active"": ""1"", ""is_emergency"": true }
  ]
}";

        private static RunningApp OpenProfile()
        {
            var app = new RunningApp(Data);
            app.LogIn("anna@example.org", "secret1");
            app.WaitFor("Hello, Anna");
            app.Tap("Anna");
            app.WaitFor("== My profile ==");
            return app;
        }

        [Fact]
        public void Profile_ShowsTheParentFromTheServer()
        {
            using var app = OpenProfile();

            var screen = app.WaitFor("Anna Jansen");
            System.Console.WriteLine(screen);
            Assert.Contains("12-04-1988", screen);
            Assert.Contains("Oudegracht 12 3511 AB  UTRECHT", screen);
            Assert.Contains("Female", screen);
        }
    }
}
