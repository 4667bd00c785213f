using System;
using System.IO;
using System.Linq;
using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Component.MiriRia;
using Renmevik.DCPSecurity.Base;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;
using Renmevik.Model.WebSession;
using Renmevik.Publishing.MediaConversionService;
using Renmevik.Publishing.MediaGenerationService;
using Renmevik.Tests.Cloud;
using Renmevik.Tests.LocalLibrary;
using Renmevik.Tests.Media;
using Renmevik.Tests.Publishing;
using Renmevik.ViewModel.Publisher;
using Renmevik.ViewModel.Session;
using Xunit;

namespace Renmevik.Tests.Publisher
{
    /// <summary>
    /// The publisher's view models that load without WPF, on the local library and the cloud
    /// stand-in: video import (V8), share links (V7), the account and channel forms and the
    /// account, personal channel and personal access they create (V6, V5), channel keyword
    /// templates (V1), import of shared documents (V2).
    /// </summary>
    [Collection("LocalLibrary")]
    public class PublisherTests
    {
        private static readonly DFSoftwareVideoComponentFactory s_media = new DFSoftwareVideoComponentFactory(null);
        private readonly LocalLibraryFixture m_library;
        private readonly CloudFixture m_cloud;

        public PublisherTests(LocalLibraryFixture library, CloudFixture cloud)
        {
            m_library = library;
            m_cloud = cloud;
            MediaConversionManager.Instance.VideoComponentFactory = s_media;
            MediaGenerationManager.Instance.VideoComponentFactory = s_media;
        }

        [Fact]
        public void V8_ImportsAVideoAsANewMatch()
        {
            string asset = Path.Combine(m_library.Folder, "Kick-off.mp4");
            File.Copy(MediaFiles.Colours, asset, true);
            var importer = new MultiVideoImporter(m_library.Context, s_media) { Assets = new[] { asset } };

            Assert.True(PublishingTests.Run(importer));
            Assert.Null(importer.Error);

            IPresenterItemMatch match = LocalLibraryFixture.Wait<IPresenterItemMatch>(answer =>
            {
                IPresenterItemMatchListDataRetriever retriever = m_library.Context.PresenterItemRetrieverFactory.CreatePresenterItemMatchListDataRetriever();
                retriever.PresenterItemMatchRetrieved += (found, token) => answer(found);
                retriever.RetrieveMostRecentPresenterItemMatch(m_library.Context.SessionManager, m_library.Context.LocationManager, null);
            });
            Assert.Equal("Kick-off", match.Name);
            Assert.True(match.MediaAreLocal);
            IPresenterItemScene scene = match.SceneList.Single();
            Assert.Equal("Kick-off", scene.Name);
            string video = scene.MediaPath;
            Assert.StartsWith(match.MediaRootDir, video);
            Assert.Equal(".mp4", Path.GetExtension(video));
            Assert.Equal(352, MediaFiles.Probe(video)[0]);
            Assert.InRange(scene.Duration, MediaFiles.Seconds(2.9), MediaFiles.Seconds(3.1));
            Assert.True(File.Exists(Path.Combine(scene.MediaRootDir, "SceneThumbnail" + scene.Id + ".jpg")));
        }

        [Fact]
        public void V2_ImportsAPublishedDocumentAsALocalMatch()
        {
            var publishing = new PublishingTests(m_library, m_cloud);
            WebSessionManager owner = m_cloud.SignIn("V2 importer");
            DocumentPublisher publisher = publishing.Publisher(owner, m_cloud.CreateCollection(owner, "V2"), publishing.CreateMatch("V2 match"));
            Assert.True(PublishingTests.Run(publisher), publisher.Error?.ToString());

            var importer = new MultiDocumentImporter(m_library.Factory) { SessionManager = owner, Sources = new[] { PublishingTests.ReferenceOf(publisher.RemoteDocumentURL) } };
            Assert.Equal(BackgroundWorkerState.Ready, importer.State);
            Assert.True(PublishingTests.Run(importer), importer.Error?.ToString());

            IPresenterItemMatch imported = importer.Documents.Single();
            Assert.Equal(publisher.RemoteDocumentURL, imported.WebUrl);
            Library.IDocument stored = TxManager.Instance.GetMatch(imported.Id);
            Assert.Equal("V2 match", stored.Name);
            Assert.Equal("Goal", stored.Segments.Single().Name);
            Assert.True(File.Exists(m_library.Context.MediaManager.GetFullPath(stored.Medias.Single().LocalURL)));
        }

        [Fact]
        public void V7_ShareLinkOfAPublishedMatch()
        {
            WebSessionManager owner = m_cloud.SignIn("V7 owner");
            long collection = m_cloud.CreateCollection(owner, "V7 shared");
            string url = m_cloud.Host.Service.AddDocumentToCollection(collection, "<d><th>http://thumbs.example/v7.jpg</th></d>", owner.SecurityToken, false);
            IPresenterItemMatch match = m_library.CreateVideoMatch("V7 match");
            var item = new LocalShareItem(owner, new WebSessionContext(owner).LibraryDataRetrieverFactory.CreateShareUrlDataRetriever()) { PresenterItem = match };

            // A local match outside the synchronised collections has no synchronised link.
            Assert.Equal(State.Content_NotInSyncSpace, item.Status);
            item.LinkToShare = LinkToShare.PublishedItem;
            Assert.Equal(State.Content_NeverPublished, item.Status);
            Assert.False(item.CanShare);

            match.WebUrl = url;
            Assert.Equal(State.Content_NotRetrieved, item.Status);
            Assert.Equal(PublishingTests.ReferenceOf(url), item.RemoteContentReference);
            Assert.Null(item.ShareCode);
            CloudFixture.WaitFor(() => item.Status == State.Content_Available);
            Assert.Equal(url, item.ShareCode);
            Assert.Equal("http://thumbs.example/v7.jpg", item.ThumbnailUrl);
            Assert.True(item.CanShare);
        }

        [Fact]
        public void V7_ShareLinkRules()
        {
            WebSessionManager owner = m_cloud.SignIn("V7 private owner");
            WebSessionManager other = m_cloud.SignIn("V7 other");
            long collection = m_cloud.CreateCollection(owner, "V7 private");
            string url = m_cloud.Host.Service.AddDocumentToCollection(collection, "<d/>", owner.SecurityToken, false);
            IPresenterItemMatch match = m_library.CreateVideoMatch("V7 private match");
            match.WebUrl = url;

            // Another user's private collection: no access right.
            var item = new LocalShareItem(other, new ShareUrlDataRetriever()) { LinkToShare = LinkToShare.PublishedItem, PresenterItem = match };
            Assert.Null(item.ShareCode);
            CloudFixture.WaitFor(() => item.Status == State.Content_NoAccessRight);
            Assert.False(item.CanShare);

            // A document that is gone from the cloud: missing.
            DCPReference gone = PublishingTests.ReferenceOf(url);
            gone.MatchId = long.MaxValue;
            match.WebUrl = new Renmevik.Library.Web.WebLinkBuilder(m_cloud.Host.BaseAddress.ToString()).BuildPresenterUrl(gone);
            item = new LocalShareItem(owner, new ShareUrlDataRetriever()) { LinkToShare = LinkToShare.PublishedItem, PresenterItem = match };
            Assert.Null(item.ShareCode);
            CloudFixture.WaitFor(() => item.Status == State.Content_Missing);
            Assert.Null(item.ShareCode);
        }

        [Fact]
        public void V7_ShareLinkOfThePreviousItemIsNotApplied()
        {
            WebSessionManager owner = m_cloud.SignIn("V7 switch owner");
            long collection = m_cloud.CreateCollection(owner, "V7 switch");
            IPresenterItemMatch published = m_library.CreateVideoMatch("V7 switch published");
            published.WebUrl = m_cloud.Host.Service.AddDocumentToCollection(collection, "<d/>", owner.SecurityToken, false);
            IPresenterItemMatch unpublished = m_library.CreateVideoMatch("V7 switch unpublished");
            var retriever = new ShareUrlDataRetriever();
            var item = new LocalShareItem(owner, retriever) { LinkToShare = LinkToShare.PublishedItem, PresenterItem = published };
            bool answered = false;
            retriever.ShareUrlRetrieved += (reference, result) => answered = true;

            // The item moves to a match never published while the lookup for the first one is pending.
            Assert.Null(item.ShareCode);
            item.PresenterItem = unpublished;
            CloudFixture.WaitFor(() => answered);
            Assert.Equal(State.Content_NeverPublished, item.Status);
            Assert.Null(item.ShareCode);
        }

        [Fact]
        public void V6_PasswordAndAccountFormRules()
        {
            var form = new AccountInfoViewModel { Username = "V6 form", Email = "v6@example.org", ConfirmEmail = "v6@example.org", Password = "Kick.off.", ConfirmPassword = "Kick.off.", AgreeToTerms = true };
            Assert.True(form.IsValid);
            Assert.Equal(PasswordStrength.Strong, form.PasswordValidator.Strength);

            form.AgreeToTerms = false;
            Assert.False(form.IsValid);
            form.AgreeToTerms = true;

            // A confirmation must repeat the whole value.
            form.ConfirmEmail = "me v6@example.org";
            Assert.False(form.IsValid);
            form.ConfirmEmail = "v6@example.org";
            form.ConfirmPassword = "Kick.off";
            Assert.False(form.IsValid);
            form.ConfirmPassword = "Kick.off.";
            Assert.True(form.IsValid);

            form.Username = "V6";
            Assert.False(form.IsValid);
            form.Username = "V6 form!";
            Assert.False(form.IsValid);
            form.Username = "V6 form";

            form.Email = "v6.example.org";
            Assert.False(form.IsValid);
            form.Email = "v6@example.org";

            // A password of lower case letters alone is too weak, a short one not measured.
            form.Password = "kickoff";
            form.ConfirmPassword = "kickoff";
            Assert.False(form.IsValid);
            Assert.Equal(PasswordStrength.Weak, form.PasswordValidator.Strength);
            Assert.Contains(Renmevik.ViewModel.Publisher.Resources.PublisherViewModelStrings.IDS_ACCOUNT_PWDTOOWEAK, form.PasswordValidator.Violations);
            form.Password = "Ko1";
            Assert.Equal(PasswordStrength.MinDisplayable, form.PasswordValidator.Strength);
            Assert.Equal(2, form.PasswordValidator.Violations.Length);
        }

        [Fact]
        public void V6_CreatesAnAccountThenItsPersonalChannel()
        {
            var form = new AccountInfoViewModel { Username = "V6 new", Email = "v6new@example.org", Password = "Kick.off.1" };
            var session = new WebSessionManager();
            var context = new WebSessionContext(session);
            IPersonalChannel personal = context.AccountManager.PersonalChannel;
            Assert.False(personal.CanCreate);
            CreateAccountResult created = CreateAccount(context, form);
            Assert.Equal("V6 new", created.UserName);
            Assert.Null(CreateAccount(new WebSessionContext(new WebSessionManager()), form));

            // The new user is signed in, without a personal channel yet.
            CloudFixture.WaitFor(() => personal.CanCreate);
            Assert.Equal(created.AutomaticLoginId, session.AutomaticLoginId);
            Assert.False(personal.HasPersonalChannel);

            var channelForm = new ChannelCreationInfoViewModel { ChannelName = "V6 channel", AudienceCode = "FR" };
            Assert.True(channelForm.IsValid);
            CreateChannelResult channel = LocalLibraryFixture.Wait<CreateChannelResult>(answer =>
            {
                personal.PersonalChannelCreationCompleted += (sender, result) => answer(result);
                personal.PersonalChannelCreationFailed += (sender, status, error) => answer(null);
                personal.Create(channelForm.ChannelCreationInfo);
            });
            Assert.Equal(channel.ChannelId, personal.ChannelId);
            Assert.False(personal.CanCreate);

            // The user's channel is listed with its first collection; unpaid, it cannot be uploaded to.
            IChannelListDataRetriever channels = context.LibraryDataRetrieverFactory.CreateChannelListDataRetriever();
            ContentPoolShortInfo listed = LocalLibraryFixture.Wait<ContentPoolShortInfo[]>(answer =>
            {
                channels.ChannelListRetrieved += list => answer(list.ToArray());
                channels.RetrieveChannelList(ContentPoolInfoServiceKind.PostMedia, session, 0, int.MaxValue);
            }).Single();
            Assert.Equal("V6 channel", listed.Name);
            ICollectionListDataRetriever collections = context.LibraryDataRetrieverFactory.CreateCollectionListDataRetriever();
            PoolCollectionInfo first = LocalLibraryFixture.Wait<PoolCollectionInfo[]>(answer =>
            {
                collections.CollectionListRetrieved += list => answer(list.ToArray());
                collections.RetrieveCollection(ContentPoolInfoServiceKind.PostMedia, session, listed.Id, 0, int.MaxValue);
            }).Single();
            Assert.Equal(channelForm.DefaultCollectionName, first.CollectionName);
            IChannelManager manager = context.AccountManager.GetChannelManager(listed.Id);
            CloudFixture.WaitFor(() => manager.ChannelStatus != null);
            Assert.NotEqual(ChannelStatusStateEnum.OK, manager.ChannelStatus.State);
        }

        /// <summary>The account created, null when its name is taken.</summary>
        private static CreateAccountResult CreateAccount(WebSessionContext context, AccountInfoViewModel form)
        {
            IAccountManager accounts = context.AccountManager;
            return LocalLibraryFixture.Wait<CreateAccountResult>(answer =>
            {
                accounts.AccountCreationCompleted += (sender, result) => answer(result);
                accounts.AccountCreationFailed += (sender, status, error) => answer(status == CreateAccountOperationStatusEnum.UserNameAlreadyExists ? null : new CreateAccountResult());
                accounts.CreateAccount(form.Username, form.Email, form.Password, form.AccountOptionalInfo, form.ClientAppInfo);
            });
        }

        [Fact]
        public void V5_PersonalAccessesAreForPaidChannels()
        {
            WebSessionManager owner = m_cloud.SignIn("V5 owner");
            long channelId = owner.UserInfo.PersonalChannelId;
            IChannelManager manager = new WebSessionContext(owner).AccountManager.GetChannelManager(channelId);
            CloudFixture.WaitFor(() => manager.ChannelStatus != null);
            Assert.False(manager.ChannelStatus.CanCreatePersonalAccess);
            var form = new PersonalAccessCreationInfoViewModel(channelId) { MemberEmail = "member@example.org", MemberName = "V5 member" };
            Assert.True(form.IsValid);
            Assert.Null(CreatePersonalAccess(owner, form));

            lock (m_cloud.Host.Service.Records.Lock)
            {
                m_cloud.Host.Service.Records.Channels[channelId].Paid = true;
            }
            manager.Reset();
            CloudFixture.WaitFor(() => manager.ChannelStatus != null && manager.ChannelStatus.CanCreatePersonalAccess);
            CreatePersonalAccessResult access = CreatePersonalAccess(owner, form);
            Assert.Equal("V5 member", m_cloud.Host.Service.Records.Collections[access.CollectionId].Name);
            Assert.Equal(CollectionAccessTypeEnum.PrivateAccess, m_cloud.Host.Service.Records.Collections[access.CollectionId].AccessType);
        }

        /// <summary>The access created by a manager of its own, null when refused.</summary>
        private static CreatePersonalAccessResult CreatePersonalAccess(WebSessionManager owner, PersonalAccessCreationInfoViewModel form)
        {
            IChannelManager manager = new WebSessionContext(owner).AccountManager.GetChannelManager(form.PersonalAccessRequest.ChannelId);
            CreatePersonalAccessResult result = LocalLibraryFixture.Wait<CreatePersonalAccessResult>(answer =>
            {
                manager.PersonalAccessCreationCompleted += (sender, created) => answer(created);
                manager.PersonalAccessCreationFailed += (sender, status, error) => answer(new CreatePersonalAccessResult { CollectionId = -1 });
                manager.CreatePersonalAccess(form.PersonalAccessRequest);
            });
            return result.CollectionId != -1 ? result : null;
        }

        [Fact]
        public void V1_ChannelKeywordTemplatesAskTheirKeywords()
        {
            WebSessionManager owner = m_cloud.SignIn("V1 owner");
            long channelId = owner.UserInfo.PersonalChannelId;
            lock (m_cloud.Host.Service.Records.Lock)
            {
                m_cloud.Host.Service.Records.Channels[channelId].KeywordTemplates = new KeywordTemplatesUploaderInfo
                {
                    MatchKeywordTemplates = new KeywordTemplateList { KeywordTemplates = new[] { new KeywordTemplate { Category = "Opponent", IsMandatory = true }, new KeywordTemplate { Category = "Venue" } } }
                };
            }
            var keywords = new ChannelTemplatedKeywordListEditViewModel();
            keywords.InitSessionContext(new WebSessionContext(owner));
            keywords.BuildForPoolAsync(channelId).Wait();

            Assert.True(keywords.IsReady);
            Assert.False(keywords.SceneKeywordEditViewModel.HasTemplates);
            Assert.True(keywords.SceneKeywordEditViewModel.IsValid);
            var match = (TemplatedKeywordListEditViewModel)keywords.MatchKeywordEditViewModel;
            Assert.True(match.HasTemplates);
            Assert.False(match.IsValid);
            match.TemplatedKeywords[0].Value = "Lyon";
            Assert.True(match.IsValid);
            Assert.Equal(new[] { "Opponent", "Lyon" }, match.Keywords.Single().ToArray());
        }
    }
}
