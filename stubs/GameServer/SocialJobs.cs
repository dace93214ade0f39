// Stand-in for the game's HTTP server: the social jobs' requests the other route files leave out (the nick change).
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        void AddSocialJobsRoutes()
        {
            Route("SetNick", q =>
            {
                // A nick change item (isn) is used up; the game takes it off its inventory itself.
                q.Player.Nick = q.Base64("nick");
                if (q.Long("isn") is long isn) q.Player.UseItem(isn, 1);
                return new JsonObject();
            });
        }
    }
}
