/*
 * Supplies the JSON that seeds the server for the general app tests: two organizations with
 * disclaimers, three parents with passwords and four children, where each child has one parent and
 * one organization.
 */
namespace App.Tests
{
    /// <summary>
    /// Two organisations (the first with a server theme) and three parents: Anna (one
    /// organisation, disclaimer agreed), Bram (one organisation, disclaimer not agreed) and Chris
    /// (both organisations, both agreed).
    /// </summary>
    public static class TestData
    {
        /// <summary>
        /// Only organization 1 has a theme, with success true, a side-menu text and main color
        /// 32,120,200. Parent 12 has no "agreed_disclaimers" entry, although organization 2 has a
        /// disclaimer. Parent 13 alone belongs to both organizations and has a child in each. The
        /// e-mail and password pairs here are the ones the tests pass to LogIn.
        /// </summary>
        public const string Json = @"{
  ""organizations"": [
    { ""id"": 1, ""name"": ""De Regenboog"", ""city"": ""Utrecht"", ""disclaimer"": ""Regenboog terms"",
      ""theme"": { ""success"": true, ""side_menu_text"": { ""text"": ""Regenboog"" }, ""main_color"": { ""r"": 32, ""g"": 120, ""b"": 200 } } },
    { ""id"": 2, ""name"": ""Het Kasteel"", ""city"": ""Amersfoort"", ""disclaimer"": ""Kasteel terms"" }
  ],
  ""parents"": [
    { ""password"": ""secret1"", ""organization_ids"": [ 1 ], ""agreed_disclaimers"": [ 1 ],
      ""profile"": { ""id"": 11, ""email"": ""anna@example.org"", ""first_name"": ""Anna"", ""last_name"": ""Jansen"" } },
    { ""password"": ""secret2"", ""organization_ids"": [ 2 ],
      ""profile"": { ""id"": 12, ""email"": ""bram@example.org"", ""first_name"": ""Bram"", ""last_name"": ""Vries"" } },
    { ""password"": ""secret3"", ""organization_ids"": [ 1, 2 ], ""agreed_disclaimers"": [ 1, 2 ],
      ""profile"": { ""id"": 13, ""email"": ""chris@example.org"", ""first_name"": ""Chris"", ""last_name"": ""Bakker"" } }
  ],
  ""children"": [
    { ""parent_ids"": [ 11 ], ""organization_id"": 1, ""profile"": { ""id"": 101, ""first_name"": ""Lotte"", ""last_name"": ""Jansen"" } },
    { ""parent_ids"": [ 12 ], ""organization_id"": 2, ""profile"": { ""id"": 102, ""first_name"": ""Sem"", ""last_name"": ""Vries"" } },
    { ""parent_ids"": [ 13 ], ""organization_id"": 1, ""profile"": { ""id"": 103, ""first_name"": ""Noor"", ""last_name"": ""Bakker"" } },
    { ""parent_ids"": [ 13 ], ""organization_id"": 2, ""profile"": { ""id"": 104, ""first_name"": ""Finn"", ""last_name"": ""Bakker"" } }
  ],
  ""salutations"": [ { ""id"": 1, ""name"": ""Mr."" } ]
}";
    }
}
