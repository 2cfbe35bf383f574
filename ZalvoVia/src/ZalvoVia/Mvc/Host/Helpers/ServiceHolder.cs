/*
 * Gives the ASP.NET host one shared client per service area, each stored in its own static field
 * for the life of the application domain. Every property follows the same pattern: it returns the
 * stored client if there is one, and otherwise builds one with its parameterless constructor,
 * stores it and returns it. The fields are independent, so reading one property never creates any
 * other client. No member here clears or replaces a stored client, so all callers in every request
 * share the same instances once they exist.
 */
using TorveNor.Design.DataStructure;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.Service;
using TorveNor.Design.Flow.Service.Execution;
using TorveNor.Design.Form;
using TorveNor.Design.Properties;
using TorveNor.Design.Report.Service;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Assignments;
using TorveNor.ServiceLayer.Services.Chat;
using TorveNor.ServiceLayer.Services.ClientEvents;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ExternalServiceReference;
using TorveNor.ServiceLayer.Services.FileReference;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.ImportExport;
using TorveNor.ServiceLayer.Services.Notifications;
using TorveNor.ServiceLayer.Services.Portal;
using TorveNor.ServiceLayer.Services.PortalLock;
using TorveNor.ServiceLayer.Services.ServiceInformation;
using TorveNor.ServiceLayer.Services.Theme;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.ServiceLayer.Services.Aliases;
using TorveNor.ServiceLayer.Services.KnowledgeBase;
using TorveNor.ServiceLayer.Services.PopularEntities;
using TorveNor.ServiceLayer.Services.Comment;

namespace ZalvoVia.Mvc.Host.Helpers
{
	/// <summary>
	/// ASP specific serivce clients.
	/// </summary>
	public static class ServiceHolder
	{
		/// <summary>
		/// Each backing field serves exactly one property below and stays null until that property
		/// is first read.
		/// </summary>
		private static FolderServiceClient _folderService;
		private static FormServiceClient formService;
		private static ConfigurationStorageServiceClient _configurationStorageService;
		private static CommonActionServiceClient _commonActionServiceClient;
		private static ReportViewServiceClient _reportViewServiceClient;
		private static PortalLockUtilsServiceClient _lockUtilsServiceClient;
		private static PortalSettingsServiceClient _portalSettingsServiceClient;
		private static ThemeServiceClient _themeServiceClient;
		private static ContextProviderServiceClient _contextProviderServiceClient;
		private static NotificationServiceClient _notificationServiceClient;
		private static DataStructureServiceClient dataStructureService;
		private static AccountServiceClient accountService;
		private static FlowExecutionServiceClient flowExecutionService;
		private static ReportServiceClient reportService;
		private static FileReferenceServiceClient fileReferenceService;
		private static ClientEventsServiceClient clientEventsService;
		private static ServiceInformationServiceClient _serviceInformationServiceClient;
		private static NamedSessionServiceClient _namedSessionServiceClient;
		private static ExternalServiceReferenceServiceClient _externalServiceReferenceServiceClient;
		private static AssignmentServiceClient _assignmentServiceClient;
		private static ChatServiceClient _chatServiceClient;
		private static ImportExportServiceClient _importExportServiceClient;
		private static EntityAliasServiceClient aliasService;
		private static KnowledgeBaseServiceClient knowledgeBaseService;
		private static PopularEntitiesServiceClient popularEntitiesService;
		private static CommentServiceClient commentService;
		private static RuleEditServiceClient _ruleEditServiceClient;
		private static FlowEditServiceClient _flowEditServiceClient;

		/// <summary>
		/// SessionSpecificCache fetches folder view data through this client when its per-session
		/// list has no entry.
		/// </summary>
		public static FolderServiceClient FolderService
		{
			// The assignment inside ?? evaluates to the new object, so the first call returns the
			// same instance that is stored for later reads.
			get { return _folderService ?? (_folderService = new FolderServiceClient()); }
		}

		public static FormServiceClient FormService
		{
			get { return formService ?? (formService = new FormServiceClient()); }
		}

		public static ConfigurationStorageServiceClient ConfigurationStorageService
		{
			// Same lazy pattern. Nothing is created for configuration storage until some caller
			// reads this property.
			get { return _configurationStorageService ?? (_configurationStorageService = new ConfigurationStorageServiceClient()); }
		}

		public static CommonActionServiceClient CommonActionService
		{
			get { return _commonActionServiceClient ?? (_commonActionServiceClient = new CommonActionServiceClient()); }
		}

		public static ReportViewServiceClient ReportViewService
		{
			get { return _reportViewServiceClient ?? (_reportViewServiceClient = new ReportViewServiceClient()); }
		}

		public static PortalLockUtilsServiceClient LockUtilsService
		{
			get { return _lockUtilsServiceClient ?? (_lockUtilsServiceClient = new PortalLockUtilsServiceClient()); }
		}
		public static PortalSettingsServiceClient PortalSettingsService
		{
			get { return _portalSettingsServiceClient ?? (_portalSettingsServiceClient = new PortalSettingsServiceClient()); }
		}
		public static ThemeServiceClient ThemeService
		{
			get { return _themeServiceClient ?? (_themeServiceClient = new ThemeServiceClient()); }
		}
		public static ContextProviderServiceClient ContextProviderService
		{
			get { return _contextProviderServiceClient ?? (_contextProviderServiceClient = new ContextProviderServiceClient()); }
		}
		public static NotificationServiceClient NotificationService
		{
			get { return _notificationServiceClient ?? (_notificationServiceClient = new NotificationServiceClient()); }
		}
		public static DataStructureServiceClient DataStructureService
		{
			get { return dataStructureService ?? (dataStructureService = new DataStructureServiceClient()); }
		}

		/// <summary>
		/// Construction takes no user context. In the calls shown elsewhere, the context is passed
		/// with each method call instead, as with FolderService and FlowExecutionService.
		/// </summary>
		public static AccountServiceClient AccountService
		{
			get { return accountService ?? (accountService = new AccountServiceClient()); }
		}
		
		/// <summary>
		/// TileReturnHelper reads flow inputs and starts flows through this client.
		/// </summary>
		public static FlowExecutionServiceClient FlowExecutionService
		{
			// Built on the first read and then reused, so every flow started by the host goes
			// through the one stored client.
			get { return flowExecutionService ?? (flowExecutionService = new FlowExecutionServiceClient()); }
		}

		public static ReportServiceClient ReportService
		{
			get { return reportService ?? (reportService = new ReportServiceClient()); }
		}

		public static FileReferenceServiceClient FileReferenceService
		{
			get { return fileReferenceService ?? (fileReferenceService = new FileReferenceServiceClient()); }
		}

		public static ClientEventsServiceClient ClientEventService
		{
			get { return clientEventsService ?? (clientEventsService = new ClientEventsServiceClient()); }
		}

		public static ServiceInformationServiceClient ServiceInformationService
		{
			get { return _serviceInformationServiceClient ?? (_serviceInformationServiceClient = new ServiceInformationServiceClient()); }
		}

		public static NamedSessionServiceClient NamedSessionService
		{
			// Same pattern. A stored client is handed back as is, with no check of its state.
			get { return _namedSessionServiceClient ?? (_namedSessionServiceClient = new NamedSessionServiceClient()); }
		}
		public static ExternalServiceReferenceServiceClient ExternalServiceReferenceService
		{
			get { return _externalServiceReferenceServiceClient ?? (_externalServiceReferenceServiceClient = new ExternalServiceReferenceServiceClient()); }
		}
		public static AssignmentServiceClient AssignmentService
		{
			get { return _assignmentServiceClient ?? (_assignmentServiceClient = new AssignmentServiceClient()); }
		}
		public static ChatServiceClient ChatService
		{
			get { return _chatServiceClient ?? (_chatServiceClient = new ChatServiceClient()); }
		}

		public static ImportExportServiceClient ImportExportService
		{
			// Like every property here, this getter has no setter, so the stored client cannot be
			// swapped from outside.
			get { return _importExportServiceClient ?? (_importExportServiceClient = new ImportExportServiceClient()); }
		}
		public static EntityAliasServiceClient AliasService
		{
			get { return aliasService ?? (aliasService = new EntityAliasServiceClient()); }
		}
		public static KnowledgeBaseServiceClient KnowledgeBaseService
		{
			get { return knowledgeBaseService ?? (knowledgeBaseService = new KnowledgeBaseServiceClient()); }
		}

		public static PopularEntitiesServiceClient PopularEntitiesService
		{
			get { return popularEntitiesService ?? (popularEntitiesService = new PopularEntitiesServiceClient()); }
		}
		public static CommentServiceClient CommentService
		{
			get { return commentService ?? (commentService = new CommentServiceClient()); }
		}

		public static RuleEditServiceClient RuleEditService
		{
			get { return _ruleEditServiceClient ?? (_ruleEditServiceClient = new RuleEditServiceClient()); }
		}

        public static FlowEditServiceClient FlowEditService
		{
			// Last of the lazy properties; it follows the identical create-once-then-reuse
			// pattern.
			get { return _flowEditServiceClient ?? (_flowEditServiceClient = new FlowEditServiceClient()); }
		}
    }
}
