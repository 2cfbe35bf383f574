/*
 * Checks the property grid's server side on a live component. A video component is opened for
 * editing through FormEditService, and its context string is registered as an editor with
 * ContextProviderService. The test then reads the editor as a tree of category and property nodes,
 * and writes values back through paths of node names. The session comes from the static
 * constructor, which logs in the default account. The second test builds the same kind of node
 * tree straight from reflection over a nested type.
 */
using System.Linq;
using RenroNix;
using TorveNor.Design.Form;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;
using Welnotec.Components;
using Xunit;

namespace Tests.Portal
{
    /// <summary>The property grid's server side: an editor over a form component opened for editing. Needs the local PostgreSQL.</summary>
    public class ActionPropertyGridTests
    {
        static readonly SessionUserContext session;

        /// <summary>
        /// Runs once, before the first test. The default account has to exist before LoginUser,
        /// since the login uses its configured email and its default password.
        /// </summary>
        static ActionPropertyGridTests()
        {
            new EnsureDefaultAccount().Initialize();
            session = AccountService.Instance.LoginUser(new PasswordCredentialsUserContext() { UserID = Settings.GetSettings().DefaultAccountEmailAddress, Password = EnsureDefaultAccount.DEFAULT_ACCOUNT_PASSWORD });
        }

        [Fact]
        public void GridFollowsClassificationAndHiddenByValueAndSetsValuesBack()
        {
            SilverVideo video = new SilverVideo() { VideoURL = "http://localhost/a.mp4" };
            string editing = FormEditService.Instance.GetEditObjectContext(session, new DataPair("Input", video));
            // The edit context from the call above is turned into an editor id, and every later
            // call of this test goes through that id.
            string editor = ContextProviderService.Instance.RegisterEditor(session, editing);

            // The snapshot's top-level children are categories built from the component's
            // classification.
            ContextProviderNode category = ContextProviderService.Instance.GetSnapshot(session, editor).Children.Single(c => c.Node.Name == "Video Data");
            Assert.IsType<ContextCategoryNode>(category.Node);
            Assert.Equal(new[] { "PickVideoFile", "VideoURL" }, category.Children.Select(c => c.Node.Name).OrderBy(n => n));
            Assert.Equal("Video URL", ((ContextPropertyNode)category.Children.Single(c => c.Node.Name == "VideoURL").Node).DisplayLabel);
            Assert.DoesNotContain(ContextProviderService.Instance.GetSnapshot(session, editor).Children, c => c.Node.Name == "TabOrder");

            // A path is a category name followed by a property name. The value is given as the
            // string "True", and the next assert shows that it lands on the same video instance
            // that was passed in.
            ContextProviderService.Instance.SetValue(session, editor, new[] { "Video Data", "PickVideoFile" }, new DataPair("value", "True"));
            Assert.True(video.PickVideoFile);
            // Once PickVideoFile is true, the VideoData property can be reached, while VideoURL
            // can no longer be, as the throw below shows.
            ContextProviderNode file = ContextProviderService.Instance.GetPartialSnapshot(session, editor, new[] { "Video Data", "VideoData" });
            Assert.Equal("FileContentPickerEditor", ((ContextPropertyNode)file.Node).EditorClassName);
            Assert.Contains(file.EditorConfigurationValues, p => p.Name == "FileType");
            Assert.Throws<System.ArgumentException>(() => ContextProviderService.Instance.GetPartialSnapshot(session, editor, new[] { "Video Data", "VideoURL" }));
        }

        public class Boxed
        {
            /// <summary>
            /// Its last two strings show up in the second test as the nested categories "View" and
            /// "Border".
            /// </summary>
            [PropertyClassification(1, "No Border", "View", "Border")]
            public bool NoBorder { get; set; }
        }

        [Fact]
        public void DynamicObjectNodesReachANestedCategorysProperties()
        {
            // An empty path array asks for the root node, whose children are the top-level
            // categories.
            ContextProviderNode view = ZalvoVia.Mvc.Host.Models.Helpers.GetDynamicObjectNodes(new ReflectionContextProvider(new Boxed() { NoBorder = true }), new string[0]).Children.Single(c => c.Node.Name == "View");
            ContextProviderNode border = view.Children.Single(c => c.Node.Name == "Border");
            Assert.True((bool)border.Children.Single(c => c.Node.Name == "NoBorder").Value.OutputValue);
        }
    }
}
