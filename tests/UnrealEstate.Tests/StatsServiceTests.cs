/*
 * Points ATServices at a local StatsServer, makes one call of each kind, and checks the calls that
 * arrived and the fields each carried. Once the server is disposed, the same call must fail with
 * HttpRequestException.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnrealEstate.Service;
using Xunit;

namespace UnrealEstate.Tests
{
    public class StatsServiceTests
    {
        [Fact]
        public async Task EachCallDeliversEveryFieldToTheServiceItIsPointedAt()
        {
            using (var server = new StatsServer.StatsServer())
            {
                // ServiceAddress is static, so every later call, including the one after disposal,
                // goes to this address.
                ATServices.ServiceAddress = server.Address;
                await ATServices.UpdateUserAsync("thing", "id1", "Anna", "anna@example.org");
                await ATServices.AddEventAsync("thing", "won", "score 42 & more", "Linux", "1.0");
                await ATServices.UpdateUnrealEstateAsync("thing", "id1", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12");

                Assert.Equal(new[] { "UserUpdate", "UnrealEstateCreateEvent", "UnrealEstateUpdateV2" }, server.Received.Select(r => r.Call));
                Assert.Equal(new Dictionary<string, string> { { "thing", "thing" }, { "id", "id1" }, { "nickName", "Anna" }, { "email", "anna@example.org" } }, server.Received[0].Fields);
                // The "&" must arrive unchanged, and the call must carry exactly its 5 fields.
                Assert.Equal("score 42 & more", server.Received[1].Fields["eventDetails"]);
                Assert.Equal(5, server.Received[1].Fields.Count);
                // 14 fields are the thing and id plus 12 numbers, placed by position: the 6th is
                // highScoreMultiPlayer and the 12th gamesWonSinglePlayerHard.
                Assert.Equal(14, server.Received[2].Fields.Count);
                Assert.Equal("12", server.Received[2].Fields["gamesWonSinglePlayerHard"]);
                Assert.Equal("6", server.Received[2].Fields["highScoreMultiPlayer"]);
            }

            // nothing listens there any more: the call fails as HttpClient fails
            await Assert.ThrowsAsync<HttpRequestException>(() => ATServices.UpdateUserAsync("thing", "id1", "Anna", "anna@example.org"));
        }
    }
}
