/*
 * Drives the app through scripted clicks and typing in a Scene, then waits with Until for
 * asynchronous results and checks the objects it finds. Logging in fills the designs panel a page
 * at a time, and logging out brings the login form back. A wrong token or an unreachable server
 * shows an error box instead of designs. A kept login survives a runtime restart, and a page
 * answer that arrives after the user has moved on is ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class YouzignTests
    {
        /// <summary>
        /// Null while the designs panel is absent, so a check such as Designs == 6 stays false
        /// until the panel exists.
        /// </summary>
        static int? Designs => GameObject.Find("YouzignDesigns/Designs")?.transform.childCount;

        /// <summary>
        /// Only fills in and submits the form; the answer arrives later, so callers wait with
        /// Until.
        /// </summary>
        static void LogIn(Scene s, string token)
        {
            s.Run("click Youzign", "type Key demo-key", "type Token " + token, "click Login");
        }

        [Fact]
        public void LoginShowsTheProfileAndPagesOfDesignsADesignOffersUseAsAndLogoutAsksToLogInAgain()
        {
            using (var s = new Scene())
            {
                LogIn(s, "demo-token");
                // The first page holds six designs; the loading marker must be gone before the
                // page counts as ready.
                s.Until(() => Designs == 6 && Scene.Get<Image>("Avatar").sprite != null && GameObject.Find("YouzignDesigns/Loading") == null);
                Assert.Equal("Demo Designer", Scene.Get<Text>("UserName").text);
                Assert.Null(GameObject.Find("YouzignLogin"));
                s.Run("click YouzignDesigns/Next");
                // The second page holds two designs.
                s.Until(() => Designs == 2);
                s.Run("wait 0.1", "click Design(Clone)");
                Assert.NotNull(GameObject.Find("UseAsLogo"));
                s.Run("click UseAsLogoButton");
                Assert.Null(GameObject.Find("UseAsLogo"));
                s.Run("click YouzignDesigns/Next");
                // Paging past the last page leaves zero designs once loading ends.
                s.Until(() => Designs == 0 && GameObject.Find("YouzignDesigns/Loading") == null, 5);
                s.Run("click Logout", "click Youzign");
                Assert.NotNull(GameObject.Find("YouzignLogin"));
                Assert.Null(GameObject.Find("YouzignDesigns"));
            }
        }

        [Fact]
        public void WrongTokenShowsTheServersMessageAndNoServerShowsTheConnectionError()
        {
            using (var s = new Scene())
            {
                LogIn(s, "wrong");
                s.Until(() => GameObject.Find("ErrorBox") != null);
                Assert.Equal("Invalid token.", Scene.Get<Text>("ErrorBox/Message").text);
                Assert.Null(GameObject.Find("YouzignDesigns"));
            }
            // With servers off, the box shows a connection-error title rather than a server
            // message.
            using (var s = new Scene(servers: false))
            {
                LogIn(s, "demo-token");
                s.Until(() => GameObject.Find("ErrorBox") != null);
                Assert.Equal("Authentication Error", Scene.Get<Text>("ErrorBox/Title").text);
                Assert.Null(GameObject.Find("YouzignDesigns"));
            }
        }

        [Fact]
        public void KeptLoginSkipsTheFormAtTheNextStartAndAStalePageAnswerIsDropped()
        {
            using (var s = new Scene())
            {
                LogIn(s, "demo-token");
                s.Until(() => Designs == 6);
                // Reset, Boot and Frame stand in for the next start; the stored login makes the
                // form be skipped.
                Runtime.Reset();
                Runtime.Boot();
                Runtime.Frame();
                s.Run("click Youzign");
                Assert.Null(GameObject.Find("YouzignLogin"));
                s.Until(() => Designs == 6 && Scene.Get<Text>("UserName").text == "Demo Designer");
                s.Run("click YouzignDesigns/Next");
                s.Until(() => Designs == 2);
                // Feeds a page-1 answer while page 2 is shown; the count staying at 2 proves it
                // was dropped.
                Scene.Get<YouzingDesignesUI>("DesignRequests").ParsePage("[{\"image_src\": [\"https://www.youzign.com/images/sky-story.png\", 1, 1, true]}]", 1);
                s.Run("wait 0.5");
                Assert.Equal(2, Designs);
            }
        }
    }
}
