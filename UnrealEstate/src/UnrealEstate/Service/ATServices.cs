/*
 * Sends form-encoded data to a stats web service through one shared HttpClient. Each method builds
 * a name-value dictionary from its string arguments, encodes it as
 * application/x-www-form-urlencoded, and posts it to ServiceAddress followed by a fixed endpoint
 * name. It then awaits reading the response body and discards the text. The status code is not
 * inspected, so only failures that PostAsync or the read throw reach the caller through the
 * returned Task.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace UnrealEstate.Service
{
    public static class ATServices
    {
        /// <summary>
        /// A single static instance serves every call for the life of the process, instead of a new
        /// client per request.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Where the stats web service answers; each call posts to this address followed by its own name.
        /// </summary>
        public static string ServiceAddress { get; set; } = "http://stats-service.example/api/ATServices/";

        /// <summary>
        /// Posts to the "UserUpdate" endpoint; the form field names are exactly the parameter
        /// names.
        /// </summary>
        public static async Task UpdateUserAsync(string thing, string id, string nickName, string email)
        {
            var values = new System.Collections.Generic.Dictionary<string, string> {{"thing", thing}, {"id", id}, {"nickName", nickName}, {"email", email}};

            var content = new FormUrlEncodedContent(values);

            // The endpoint name is appended with no separator, so ServiceAddress must end with "/"
            // to form a valid path.
            var response = await client.PostAsync(ServiceAddress + "UserUpdate", content);

            // Get the response.
            await response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Posts one event record to "UnrealEstateCreateEvent", with the build type and version
        /// sent as plain strings.
        /// </summary>
        public static async Task AddEventAsync(string thing, string eventText, string eventDetails, string buildType, string version)
        {
            var values = new System.Collections.Generic.Dictionary<string, string> {{"thing", thing}, {"eventText", eventText}, {"eventDetails", eventDetails}, {"buildType", buildType}, {"version", version}};

            var content = new FormUrlEncodedContent(values);

            var response = await client.PostAsync(ServiceAddress + "UnrealEstateCreateEvent", content);

            // Get the response.
            await response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Posts fourteen fields to "UnrealEstateUpdateV2"; all the counts and scores arrive as
        /// strings, so the caller formats the numbers before calling.
        /// </summary>
        public static async Task UpdateUnrealEstateAsync(string thing, string id, string gamesPlayedSinglePlayer, string gamesPlayedMultiPlayer, string gamesWonSinglePlayer, string gamesWonMultiPlayer, string highScoreSinglePlayer, string highScoreMultiPlayer, string accumulatedScoreSinglePlayer, string accumulatedScoreMultiPlayer, string gamesPlayedSinglePlayerEasy, string gamesWonSinglePlayerEasy, string gamesPlayedSinglePlayerHard, string gamesWonSinglePlayerHard)
        {
            var values = new System.Collections.Generic.Dictionary<string, string> {{"thing", thing}, {"id", id}, {"gamesPlayedSinglePlayer", gamesPlayedSinglePlayer}, {"gamesPlayedMultiPlayer", gamesPlayedMultiPlayer}, {"gamesWonSinglePlayer", gamesWonSinglePlayer}, {"gamesWonMultiPlayer", gamesWonMultiPlayer}, {"highScoreSinglePlayer", highScoreSinglePlayer}, {"highScoreMultiPlayer", highScoreMultiPlayer}, {"accumulatedScoreSinglePlayer", accumulatedScoreSinglePlayer}, {"accumulatedScoreMultiPlayer", accumulatedScoreMultiPlayer}, {"gamesPlayedSinglePlayerEasy", gamesPlayedSinglePlayerEasy}, {"gamesWonSinglePlayerEasy", gamesWonSinglePlayerEasy}, {"gamesPlayedSinglePlayerHard", gamesPlayedSinglePlayerHard}, {"gamesWonSinglePlayerHard", gamesWonSinglePlayerHard}};

            var content = new FormUrlEncodedContent(values);

            var response = await client.PostAsync(ServiceAddress + "UnrealEstateUpdateV2", content);

            // Get the response.
            await response.Content.ReadAsStringAsync();
        }
    }
}
