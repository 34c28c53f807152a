/*
 * Exposes drive installed-base operations as a WCF service: drive lookup, drive registration,
 * service events (including QR-code uploads), company and site searches, user profiles and access
 * requests, fleet trees, components, parameter back-ups and firmware reports. Most operations
 * follow one path: check the caller, map the incoming data contract to a data-layer type with
 * AutoMapper, call a DAL factory or an injected service, and map the result back. Failures come
 * back as FaultException<Result>, where MessageCode 1 means bad input, 3 means unauthorized or
 * blocked, and 2 means any other error; some methods raise these faults inline and others through
 * SafeExecutor. Every service-event write goes through CreateNewServiceEventToDatabase, which
 * resolves the provider and engineer, stamps the record, saves it and attaches customer emails.
 * The only instance state is the set of dependencies injected into readonly fields, and nothing
 * changes them after construction.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.ServiceModel;
using System.Threading;
using System.Web.Hosting;
using DRAVEVIO.BELVIVAN.ADAM;
using DRAVEVIO.BELVIVAN.Calculations;
using DRAVEVIO.BELVIVAN.ComponentsService;
using DRAVEVIO.BELVIVAN.DrivePackageService.Services;
using DRAVEVIO.BELVIVAN.Entities.Attachment;
using DRAVEVIO.BELVIVAN.Entities.Component;
using DRAVEVIO.BELVIVAN.Entities.Firmware;
using DRAVEVIO.BELVIVAN.Entities.Package;
using DRAVEVIO.BELVIVAN.Entities.Reporting;
using DRAVEVIO.BELVIVAN.Entities.ServiceEvent;
using DRAVEVIO.BELVIVAN.FirmwareService;
using DRAVEVIO.BELVIVAN.FleetManagementDB.Models;
using DRAVEVIO.BELVIVAN.FleetManagementService;
using DRAVEVIO.BELVIVAN.ListsDB;
using DRAVEVIO.BELVIVAN.ListsDB.Models;
using DRAVEVIO.BELVIVAN.ReportingService;
using DRAVEVIO.BELVIVAN.ServiceEventDB;
using DRAVEVIO.BELVIVAN.ServiceEventsService;
using DRAVEVIO.BELVIVAN.ServiceLayer;
using DRAVEVIO.BELVIVAN.UserRequestsDB.Models;
using DRAVEVIO.Drives.DriveBase.UserUtils;
using DRAVEVIO.Drives.DriveBase.Validation;
using AutoMapper;
using NLog;
using Ninject;
using Component = DRAVEVIO.Drives.DriveBase.DataContracts.Component.Component;
using EndCustomer = DRAVEVIO.BELVIVAN.Data.EndCustomer;
using Location = DRAVEVIO.BELVIVAN.Data.Location;

namespace DRAVEVIO.Drives.DriveBase
{
    /// <summary>
    /// The Namespace on ServiceBehavior sets the XML namespace WCF uses for this service's metadata
    /// and messages, so changing it changes the contract that clients see.
    /// </summary>
    [ServiceBehavior(Namespace="http://schemas.drivebase.dravevio.com/2015/10/02/")]
    public class DriveBaseService : IDriveBaseService
    {
		/// <summary>
		/// AutoMapper instance used for every conversion between service data contracts and
		/// data-layer entities, in both directions.
		/// </summary>
		private readonly IMapper _mapper;
		/// <summary>
		/// Handles token and claims validation, block-status checks and verification keys. Every
		/// authorised method calls it before doing any work.
		/// </summary>
		private readonly IUserUtils _userUtils;
		/// <summary>
		/// User-data lookup by email. Registration uses it to reuse an existing profile and passes
		/// it on to RegistrationTools.
		/// </summary>
		private readonly IADAMDAL _adamdal;
		private readonly IComponentsService _componentsService;
		private readonly IComponentValidation _componentValidation;
		private readonly IServiceEventsService _serviceEventsService;
		private readonly IReportingService _reportingService;
		private readonly IPackageValidation _packageValidation;
		/// <summary>
		/// Stores raw QR strings, uploads parsed QR content and triggers parameter parsing for the
		/// QR-code service-event methods.
		/// </summary>
		private readonly IConditionDataUpload _conditionDataUpload;
		private readonly IFirmwareService _firmwareService;
		/// <summary>
		/// Default back-up package service. The parameter back-up methods use it for every country
		/// except "CN".
		/// </summary>
		private readonly IDriveComposerService _driveComposerService;
		private readonly ILogger _logger;
		/// <summary>
		/// Second package service, chosen in place of _driveComposerService when the caller passes
		/// country "CN" in any letter case.
		/// </summary>
		private readonly IDriveComposerService _driveComposerServiceChina;

		/// <summary>
		/// Ninject constructs this service. The Named attributes choose between two bindings of the
		/// same IDriveComposerService interface, so these two parameters must keep their names to
		/// receive the right instances.
		/// </summary>
		public DriveBaseService(			
			IComponentsService componentsService,
			IComponentValidation componentValidation,	
			IServiceEventsService serviceEventsService,
			IReportingService reportingService,
			[Named("DriveComposerEu")]IDriveComposerService driveComposerService,
			[Named("DriveComposerChina")]IDriveComposerService driveComposerServiceChina,
			IPackageValidation packageValidation,
			IConditionDataUpload conditionDataUpload,
			IFirmwareService firmwareService,
			IMapper mapper, 
			ILogger logger,
			IUserUtils userUtils,
			IADAMDAL adamdal)
		{			
			// Each dependency is checked here so that a missing binding fails when the service is
			// constructed, rather than as a NullReferenceException inside an operation.
			if (componentsService == null) throw new ArgumentNullException("componentsService");
			if (componentValidation == null) throw new ArgumentNullException("componentValidation");
			if (serviceEventsService == null) throw new ArgumentNullException("serviceEventsService");
			if (reportingService == null) throw new ArgumentNullException("reportingService");			
			if (driveComposerService == null) throw new ArgumentNullException("driveComposerService");
			if (driveComposerServiceChina == null) throw new ArgumentNullException("driveComposerServiceChina");
			if (packageValidation == null) throw new ArgumentNullException("packageValidation");
			if (conditionDataUpload == null) throw new ArgumentNullException("conditionDataUpload");
			if (firmwareService == null) throw new ArgumentNullException("firmwareService");
			if (mapper == null) throw new ArgumentNullException("mapper");
			if (logger == null) throw new ArgumentNullException("logger");
			if(userUtils == null) throw new ArgumentNullException("userUtils");
			if(adamdal == null) throw new ArgumentNullException("adamdal");

			_componentsService = componentsService;
			_componentValidation = componentValidation;
			_serviceEventsService = serviceEventsService;
			_reportingService = reportingService;
			_driveComposerService = driveComposerService;
			_driveComposerServiceChina = driveComposerServiceChina;
			_packageValidation = packageValidation;
			_conditionDataUpload = conditionDataUpload;
			_firmwareService = firmwareService;
			_mapper = mapper;
			_logger = logger;			
			_userUtils = userUtils;
			_adamdal = adamdal;
		}

		#region Service methods from Drive Base prototype

		/// <summary>
        /// Gets drive dataset from database (Sap via ADAM) for single drive based on serial number
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public Drive GetDriveDetails(string serialNumber)
        {
            // Stays null when the DAL finds no drive for the serial number, so callers receive
            // null rather than a fault.
            Drive drive = null;
            try
            {
                // Calls the DAL with a bare profile from GetUserProfile (role "BU" only) and fixed
                // positional flags. GetDriveDetailsV2 and GetDriveDetailsList pass the same flag
                // sequence.
                var sapDrive = DRAVEVIO.BELVIVAN.ServiceLayer.Factory.GetDriveSearchDAL().GetSingleDriveBasicDetailsBySerial(serialNumber, true, true, false, true, false, GetUserProfile());
                if (sapDrive != null)
                {
                    //get maintenance plan for drive
                    MaintenanceCalc.GetMaintenancePlanForDrive(sapDrive, 1);
                    // The maintenance-plan call above returns nothing that is used, so it works on
                    // sapDrive itself. It runs before this mapping so that whatever it adds is
                    // carried into the returned contract.
                    drive = _mapper.Map<DRAVEVIO.BELVIVAN.Data.Drive, Drive>(sapDrive);
                }
            }
            catch (Exception e)
            {
                // Any failure, whether in the DAL, the maintenance calculation or the mapping,
                // becomes MessageCode "2" with the original exception message as Description.
                var result = new Result() {MessageCode = "2", Description = e.Message };
                throw new FaultException<Result>(result, new FaultReason("Drive details search failed"),
                    new FaultCode("Sender"));
            }

            return drive;
        }

        /// <summary>
        /// Unauthenticated registration. Validation errors are returned in Results without a fault;
        /// only exceptions during the registration steps become a fault.
        /// </summary>
        public RegistrationResult RegisterDrives(RegistrationData regData)
        {
            var returnResults = new RegistrationResult();

            // An empty list means the data passed validation. A non-empty list skips the whole try
            // block and is returned to the caller unchanged.
            returnResults.Results = RegistrationValidation.ValidateRegistrationData(regData);

            if (returnResults.Results.Count == 0)
            {
                try
                {
                    // From here on, registrationData, the mapped copy, is what gets sent. The
                    // regData contract is still read for several fields and is also changed in
                    // place further down.
                    var registrationData = _mapper.Map<RegistrationData, DRAVEVIO.BELVIVAN.Data.RegistrationData>(regData);

                    // Blanks both coordinates on the mapped site so that the registered site
                    // carries no map position.
                    if (registrationData.Site != null)
                    {
                        //cleaning 360 links, so that 360 pushpins do not appear on Google Maps
                        registrationData.Site.CoordinateLongitude = "";
                        registrationData.Site.CoordinateLatitude = "";
                    }

                    // userProfile is set only when the registerer has an email. The channel rule
                    // further down reads its UserRole.
                    UserProfile userProfile = null;
                    RegistrationTools registrationTools = null;
                    //check if Registerer has registered already - if yes, copy userprofile
                    if (!string.IsNullOrEmpty(registrationData.Registerer.Email))
                    {
                        UserProfile regUserData = null;
                        // A failed lookup is swallowed, so a lookup error is treated the same as
                        // "user not found" and leads to a new profile.
                        try
                        {
                            regUserData = _adamdal.GetUserData(registrationData.Registerer.Email);
                        }
						catch (Exception)
						{
							//do nothing
						}
	                    if (regUserData != null)
	                    {
		                    userProfile = regUserData;
	                    }
	                    else
	                    {
		                    // Fallback profile for a registerer with no stored profile. The role
		                    // is fixed to "BU", and the company is guessed from the email domain
		                    // or the company name and country.
		                    userProfile = new UserProfile();
		                    userProfile.UserRole = "BU";
							// ResolveUserCompany returns null when nothing matches or a lookup
							// throws, so CompanyID can be null here. Email and company name come
							// from regData, while country comes from the mapped registrationData.
							userProfile.CompanyID = ResolveUserCompany(regData.Registerer.Email, regData.Registerer.CompanyName, registrationData.Registerer.Country);
		                    userProfile.Email = regData.Registerer.Email;
		                    userProfile.UserDisplayName = regData.Registerer.Name;
	                    }
                        // RegistrationTools holds this profile and uses it for every create call
                        // that follows.
                        registrationTools = new RegistrationTools(userProfile,_mapper,_adamdal);
                    }
                    else
                    {
                        // No registerer email was given, so the tools run with a bare "BU" profile
                        // from GetUserProfile.
                        registrationTools = new RegistrationTools(GetUserProfile(),_mapper,_adamdal);
                    }

                    #region Create company etc

		            //if the user is registering end customer
		            var regEndCustomer = regData.EndCustomer;
		            // A name with no ID means the end customer does not exist yet and must be
		            // created. When an ID is present, the mapped end customer is used as it is.
		            if (string.IsNullOrEmpty(regEndCustomer.ID) && !string.IsNullOrEmpty(regEndCustomer.Name))
		            {
						//copy address information from Site
						registrationTools.CopyAddressDetails(regData.EndCustomer, regData.Site);

			            // Makes sure the mapped end customer exists before its CompanyId is
			            // assigned from the newly created company.
			            if (registrationData.EndCustomer == null)
				            registrationData.EndCustomer = new DRAVEVIO.BELVIVAN.Data.EndCustomer();
			            // The new company id is written into registrationData. The site-creation
			            // and contact steps below read it from there, so this block must run
			            // before them.
			            registrationData.EndCustomer.CompanyId = registrationTools.CreateNewCompany(regData.EndCustomer);
					}

					//if channel partner has changed
		            if (regData.Channel != null && string.IsNullOrEmpty(regData.Channel.ID) && !string.IsNullOrEmpty(regData.Channel.Name))
		            {
			            // Makes sure ChannelOEM exists before its CompanyId is set.
			            if (registrationData.ChannelOEM == null)
				            registrationData.ChannelOEM = new DRAVEVIO.BELVIVAN.Data.Company();
			            registrationData.ChannelOEM.CompanyId = registrationTools.CreateNewCompany(regData.Channel);
		            }
		            //if channel is not set and user logged in is Channel Partner, set use the user's CompanyId for Channel.
		            else if ((regData.Channel == null || string.IsNullOrEmpty(regData.Channel.ID)) && userProfile.UserRole == "PU")
		            {
			            // Makes sure ChannelOEM exists before the user's company id is copied into
			            // it.
			            if (registrationData.ChannelOEM == null)
				            registrationData.ChannelOEM = new DRAVEVIO.BELVIVAN.Data.Company();
		                // The user's CompanyID can be null when ResolveUserCompany found nothing,
		                // and that null is copied through as the channel.
		                registrationData.ChannelOEM.CompanyId = userProfile.CompanyID;
		            }

		            // A site given by name but without an ID is created now. It needs the
		            // end-customer company id resolved above, so this block must stay after the
		            // company steps.
		            if (string.IsNullOrEmpty(regData.Site.ID) && !string.IsNullOrEmpty(regData.Site.Name))
		            {
			            //Site.EndCustomerId will be used as a parameter in order to update field 'Anzwe' in Location.
			            regData.Site.EndCustomerId = registrationData.EndCustomer.CompanyId;

			            // CreateNewSite reads regData.Site, including the EndCustomerId just set,
			            // and its returned id is stored on the mapped site.
			            registrationData.Site.ID = registrationTools.CreateNewSite(regData.Site);

			            // Buildings and rooms are created only once the new site has an id, since
			            // locations are attached to that site.
			            if (registrationData.Site != null && !string.IsNullOrEmpty(registrationData.Site.ID))
			            {
				            // Passes registrationData so that CreateLocations can reach the new
				            // site id and the drives being registered.
				            registrationTools.CreateLocations(regData.Building, regData.Room, null, registrationData);
			            }
		            }

		            // The contact lookup needs a known end-customer company id. It therefore runs
		            // after any company creation, and the contact id it returns is stored on the
		            // mapped site.
		            if (regData.EndCustomer != null && !string.IsNullOrEmpty(registrationData.EndCustomer.CompanyId)
		                && regData.EndCustomerContact != null)
		            {
			            registrationData.Site.ContactId =
				            registrationTools.GetContactIdForRegistration(registrationData.EndCustomer.CompanyId,
					            regData.EndCustomerContact);
		            }

		            #endregion

					// Filled from regData.RegistrationInfo only after a successful registration,
					// then used to reread the drives.
					var registeredSerialNumbers = new List<string>();
					// Every registration sent from this service sets this flag to true before
					// calling RegisterDrives.
					registrationData.RegisterFullDrive = true;
		            // Returns a list of problems, where an empty list means success. "DriveBase"
		            // is sent as the application source; RegisterDrivesV2 lets the caller choose
		            // it.
		            var registerResult = registrationTools.RegisterDrives(registrationData, userProfile, "DriveBase");
            
                    //if all ok start the registration workflow
                    if (registerResult.Count == 0)
                    {
						var registryResults = new List<Result>();
						// The workflow starts only after RegisterDrives reported no problems, and
						// it uses the same data and profile that were registered.
						registrationTools.StartRegistrationWorkflow(registrationData, userProfile);

						// Collects each submitted serial number so the freshly registered drives
						// can be read back.
						foreach (var regInfo in regData.RegistrationInfo)
                        {
                            registeredSerialNumbers.Add(regInfo.SerialNumber);
                        }
                        //get the drive for return values again
                        returnResults.RegisteredDrives = registrationTools.GetRegisteredDrives(registeredSerialNumbers,out registryResults);

			            // Problems from the read-back are appended to Results next to the
			            // registered drives, so a response can carry both data and messages.
			            if (registryResults != null && registryResults.Any())
			            {
							returnResults.Results.AddRange(registryResults);
			            }
                    }
                    else
                    {
                        // Registration problems are returned as Results. No workflow is started
                        // and RegisteredDrives is left unset.
                        returnResults.Results.AddRange(registerResult);
                    }
                }
                catch(Exception e)
                {
                    // Exceptions from any creation step become MessageCode "2". Companies, sites
                    // or locations created before the failure are not undone here.
                    var result = new Result { Description = e.Message, MessageCode = "2" };
                    throw new FaultException<Result>(result, new FaultReason("Registration failed"), new FaultCode("Sender"));
                }
            }
            return returnResults;
        }

		/// <summary>
		/// Get available service event types -using ValuesDB, DIBv4ValuesContext
		/// Only Online report types retrieved
		/// </summary>
		/// <returns></returns>
		public List<ServiceEventType> GetServiceEventTypes()
        {
            // Stays empty when the "Online report" type is missing or has no event types, so the
            // caller gets an empty list rather than a fault.
            var eventTypes = new List<ServiceEventType>();
            try
            {
				// The context is opened with the named connection string "DIBv4ValuesContext" and
				// disposed when the block ends.
				using (var dBcontext = new DIBv4ValuesContext("Name=DIBv4ValuesContext"))
                {
                    // Takes the first report type whose language code is "EN" and whose value is
                    // "Online report", ignoring letter case. Event types linked to other report
                    // types are never returned.
                    var reportingType = dBcontext.ReportTypes.FirstOrDefault(
                        r => r.LanguageCode.Equals("EN", StringComparison.InvariantCultureIgnoreCase) && 
						r.Value.Equals("Online report", StringComparison.InvariantCultureIgnoreCase));

                    // The null-conditional check covers both a missing report type and a null
                    // EventTypes collection.
                    if (reportingType?.EventTypes != null && reportingType.EventTypes.Any())
                    {
                        // Mapping is done in two steps: Mappings converts the database rows to
                        // data-layer event types, and AutoMapper then converts those to contracts.
                        var eventTypesList = Mappings.MapDBEventTypeToEventType(reportingType.EventTypes.ToList());
                        eventTypes.AddRange(_mapper.Map<List<DRAVEVIO.BELVIVAN.Data.ServiceEventType>, List<ServiceEventType>>(eventTypesList));
                    }
                }
            }
			catch (Exception e)
            {
                var result = new Result { Description = e.Message, MessageCode = "2" };
                throw new FaultException<Result>(result, new FaultReason("Service event types search failed"), new FaultCode("Sender"));
            }

            return eventTypes;
        }

        /// <summary>
        /// Saves new service event to database 
        /// </summary>
        /// <param name="serviceEvent"></param>
        /// <returns></returns>
	    public List<Result> CreateNewServiceEvent(ServiceEvent serviceEvent)
	    {
		    // Validation runs before the try block, so an exception thrown by validation itself
		    // reaches the caller without being turned into a Result fault.
		    var createResults = ServiceEventValidation.ValidateNewServiceEvent(serviceEvent);

            try
            {
                // Data that fails validation is not saved, and the validation results are returned
                // as they are. Valid data yields a list holding only the save result.
                if (createResults.Count==0)
                {
                    var serviceEventDb = _mapper.Map<ServiceEvent, DRAVEVIO.BELVIVAN.ServiceEventDB.ServiceEvent>(serviceEvent);
	                // Called without a user or emails, so the save step neither looks up a service
	                // provider nor stores customer emails.
	                createResults.Add(CreateNewServiceEventToDatabase(serviceEventDb));
				}
            }
			catch(Exception e)
			{
				var result = new Result { MessageCode = "2", Description = e.Message };
                throw new FaultException<Result>(result, new FaultReason("New service event creation failed"), new FaultCode("Sender"));
            }

            return createResults;
        }

		
	    #endregion

		#region Service methods for Drives Installed Base - mobile app

	    #region QR code online service event create for mobile app

		/// <summary>
		/// Saves new service event with QR Code
		/// </summary>
		/// <param name="QRCode"></param>
		/// <returns></returns>
		public List<Result> CreateNewServiceEventWithQRCode(string QRCode, User user)
		{
			// Stays empty when the QR content cannot be read. In that case nothing is created and
			// the empty list is returned.
			var createResults = new List<Result>();

			try
			{
                var settings = DRAVEVIO.BELVIVAN.ServiceLayer.Factory.GetConfigurationManager().ReadSettings();
				// The QR processor's settings file path is built by joining the application's
				// physical path and the "QRSettingsFile" setting with no separator, so the setting
				// must be a path relative to the application root.
				var qrProcessor = new DRAVEVIO.BELVIVAN.Processing.QRCodeProcessor(HostingEnvironment.ApplicationPhysicalPath + settings["QRSettingsFile"]);
                // The raw QR string is stored before parsing. The stored record is then handed to
                // ReadQRCodeContent along with the string.
                var qrOriginalDb = _conditionDataUpload.SaveOriginalQrData(QRCode);
                var qrCodeContent = qrProcessor.ReadQRCodeContent(QRCode, qrOriginalDb);

                if (qrCodeContent != null)
                {
                    // The parsed QR text is stored as a UTF-8 byte file on the service event.
                    var fileBytes = System.Text.Encoding.UTF8.GetBytes(qrCodeContent.ParsedQRCode);

                    DRAVEVIO.BELVIVAN.ServiceEventDB.ServiceEvent serviceEventDb = new DRAVEVIO.BELVIVAN.ServiceEventDB.ServiceEvent()
                    {
                        EventType = "Drive QR code data"
                    };

                    // Without a user, the engineer and provider are recorded as "Unknown", which
                    // lets the save step match or create an engineer with those values.
                    if (user != null)
                    {
                        serviceEventDb.FieldServiceEngineer = new DRAVEVIO.BELVIVAN.ServiceEventDB.FieldServiceEngineer() { Name = user.Name, Email = user.Email };
                        serviceEventDb.ServiceProvider = new DRAVEVIO.BELVIVAN.ServiceEventDB.ServiceProvider() { Name = user.CompanyName };
                    }
                    else
                    {
                        serviceEventDb.FieldServiceEngineer = new DRAVEVIO.BELVIVAN.ServiceEventDB.FieldServiceEngineer() { Name = "Unknown", Email = "Unknown" };
                        serviceEventDb.ServiceProvider = new DRAVEVIO.BELVIVAN.ServiceEventDB.ServiceProvider() { Name = "Unknown" };
                    }

                    // DateTime.Now is server local time.
                    serviceEventDb.ReportingDate = DateTime.Now;
                    serviceEventDb.File = fileBytes;
                    // Builds a name such as "QRDataFile_ABC123_<short date>.txt". The date uses
                    // the server's current culture format, so its separators depend on that
                    // culture.
                    serviceEventDb.FileName = "QRDataFile_" + qrCodeContent.SerialNumber + "_" + DateTime.Today.Date.ToShortDateString() + ".txt";
                    serviceEventDb.SerialNumber = qrCodeContent.SerialNumber;

                    // The save step adds and saves this same object, so serviceEventDb.Id holds
                    // the stored id when the upload below runs.
                    createResults.Add(CreateNewServiceEventToDatabase(serviceEventDb));

                    //UPLOAD DATA TO DATABASE
                    _conditionDataUpload.UploadQRdata(qrCodeContent, serviceEventDb.Id);

                    // The upload happens before parsing. A parsing failure replaces the original
                    // exception with a fixed message, the outer catch reports it as MessageCode
                    // "2", and nothing saved earlier is undone here.
                    try
                    {
                        _conditionDataUpload.ParseParameterDataInDB(qrCodeContent.Id, false);
                    }
                    catch (Exception)
                    {
                        throw new Exception("ParseParameterDataInDB failed");
                    }
                }


			}
			catch(Exception e)
			{
				var result = new Result { MessageCode = "2", Description = e.Message };
                throw new FaultException<Result>(result, new FaultReason("New service event creation failed"), new FaultCode("Sender"));
			}

			return createResults;
		}

		#endregion

		#region Customers

		/// <summary>
		/// Search companies for Drive Installed Base v2
		/// </summary>
		/// <param name="country"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public List<Company> GetCompanyList(string country, string name)
	    {
			// Any null list from the DAL leaves this empty, so the caller gets an empty list
			// instead of null.
			var company = new List<Company>();
		   try
			{
				var companyDALm = DRAVEVIO.BELVIVAN.ServiceLayer.Factory.GetCompanyDAL();
				// Searches with a bare "BU" profile from GetUserProfile, not with any caller
				// identity.
				var companyList = companyDALm.GetCompanyList(country, name, GetUserProfile());

				if (companyList != null)
				{
					foreach (var comp in companyList)
					{
						company.Add(_mapper.Map<DRAVEVIO.BELVIVAN.Data.Company, Company>(comp));
					}

				}
			}
			catch (Exception e)
			{
                var result = new Result { MessageCode = "2", Description = e.Message };
                throw new FaultException<Result>(result, new FaultReason("Company list query failed"), new FaultCode("Sender"));
            }

			return company;
		}

		/// <summary>
		/// Search company details for Drive Installed Base v2
		/// </summary>
		/// <param name="companyId"></param>
		/// <param name="guid"></param>
		/// <returns></returns>
		public Company GetCompanyDetails(string companyId, string guid)
	    {
			// Stays null when the DAL finds no company for the id and guid pair.
			Company company = null;
			try
			{
				var companyDALm = DRAVEVIO.BELVIVAN.ServiceLayer.Factory.GetCompanyDAL();
				var companyDetails = companyDALm.GetCompanyDetails(companyId, guid, GetUserProfile());

				if (companyDetails != null)
				{
					company = _mapper.Map<DRAVEVIO.BELVIVAN.Data.Company, Company>(companyDetails);
				}
			}
			catch(Exception e)
			{
                var result = new Result { MessageCode = "2", Description = e.Message };
                throw new FaultException<Result>(result, new FaultReason("Company details query failed"), new FaultCode("Sender"));
			}

			return company;
		}

		#endregion

		#region Sites

		/// <summary>
		/// Search site list based on end customer ID and (sub-directory) country code
		/// </summary>
		/// <param name="country"></param>
		/// <param name="companyId"></param>
		/// <returns></returns>
		public List<Site> GetSiteList(string country, string companyId)
	    {
		    // Filled with every site of the end customer. The country filter is applied afterwards
		    // in memory.
		    List<Site> sites = new List<Site>();

			try
			{
				var siteDALm = DRAVEVIO.BELVIVAN.ServiceLayer.Factory.GetSiteDAL();

				// Only the company id goes to the DAL. Country is not a query parameter here.
				var siteDetails = siteDALm.GetSiteListByEndCustomerId(companyId, GetUserProfile());

				if (siteDetails != null)
				{
					foreach(var siteDetail in siteDetails)              
					{
						sites.Add(_mapper.Map<DRAVEVIO.BELVIVAN.Data.Site, Site>(siteDetail));
					}

					//filter by country
					if (!String.IsNullOrEmpty(country))
						sites = sites.Where(s => s.Country.Equals(country, StringComparison.InvariantCultureIgnoreCase)).ToList();
				}
			}
			catch(Exception e)
			{
                var result = new Result { MessageCode = "2", Description = e.Message };
                throw new FaultException<Result>(result, new FaultReason("Site list query failed"), new FaultCode("Sender"));
			}

			return sites;
		}

		/// <summary>
		/// Get site details
		/// </summary>
		/// <param name="siteId"></param>
		/// <param name="returnDrives"></param>
		/// <returns></returns>
		public Site GetSiteDetails(string siteId, bool returnDrives)
	    {
			// Stays null when the DAL returns no site.
			Site site = null;
			try
			{
				var siteDALm = DRAVEVIO.BELVIVAN.ServiceLayer.Factory.GetSiteDAL();
				// The third DAL argument is fixed to false here. GetSiteDetailsV2 passes the
				// caller's returnLocations in that position.
				var siteDetails = siteDALm.GetSiteDetails(siteId, returnDrives, false, GetUserProfile());

				if (siteDetails != null)
				{
					site = _mapper.Map<DRAVEVIO.BELVIVAN.Data.Site, Site>(siteDetails);
				}
			}
			catch(Exception e)
			{
                var result = new Result { MessageCode = "2", Description = e.Message };
                throw new FaultException<Result>(result, new FaultReason("Site details query failed"), new FaultCode("Sender"));
			}
			
			return site;
		}

		#endregion

		#region Add attachments to Drive Base PDM documents and Registration

		/// <summary>
		/// Add PDM document to Drive Installed Base v2 DB for certain serialNumber
		/// For Registration: Comment always has string "From registration"
		/// </summary>
		/// <param name="attachment"></param>
		/// <param name="serialNumber"></param>
		public List<Result> AddRegistrationAttachment(Attachment attachment, string serialNumber)
		{
			// On success this holds one "0" result; any failure raises a fault instead.
			var addResults = new List<Result>();
            // Every attachment stored through this method gets this fixed note, which marks it as
            // coming from registration.
            var comment = "From registration";
			try
			{
				using (var dBcontext = new DRAVEVIO.BELVIVAN.FileDB.FileContext())
				{
					// Looks up the drive record by serial number and uses the first match. The
					// serial must match exactly as stored.
					var drive = dBcontext.DriveSet.Where(dbDrive => dbDrive.SerialNumber == serialNumber).FirstOrDefault();
					if (drive != null)
					{
						// An existing drive gets the file appended to its file collection.
						drive.Files.Add(new DRAVEVIO.BELVIVAN.FileDB.File()
						{
							FileName = attachment.FileName,
							FileBytes = attachment.FileBytes,
							FileDate = DateTime.Now,
                            FileNote = comment
						});
					}
					else
					{
						// An unknown serial number gets a new drive record holding just this one
						// file.
						DRAVEVIO.BELVIVAN.FileDB.Drive newDriveDetail = new DRAVEVIO.BELVIVAN.FileDB.Drive();
						newDriveDetail.SerialNumber = serialNumber;
						newDriveDetail.Files.Add(new DRAVEVIO.BELVIVAN.FileDB.File()
						{
							FileName = attachment.FileName,
							FileBytes = attachment.FileBytes,
							FileDate = DateTime.Now,
                            FileNote = comment
						});
						dBcontext.DriveSet.Add(newDriveDetail);
					}

					// A single SaveChanges stores either the appended file or the new drive
					// together with its file.
					dBcontext.SaveChanges();

					addResults.Add(new Result() { MessageCode = "0", Description = "Registration attachment saved successfully" });
				}
			}
			catch (Exception e)
			{
				var result = new Result { MessageCode = "2", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("Registration attachment saving failed"), new FaultCode("Sender"));
			}

			return addResults;

		}

		#endregion

		#region Service providers

		/// <summary>
		/// Get service provider list for service event: OEM, Endcustomer, Other, DRAVEVIO or Partner
		/// </summary>
		/// <param name="companyType"></param>
		/// <returns></returns>
		public List<ServiceProvider> GetServiceProviders(string companyType)
		{
			// Returns null, not an empty list, for the "OEM", "Endcustomer" and "Other" types, for
			// any unknown type, and when the matching query finds no rows.
			try
			{
				var database = new DIBv4ValuesContext("Name=DIBv4ValuesContext");
				List<ServiceProvider> serviceProviders = null;
				List<DRAVEVIO.BELVIVAN.ListsDB.Models.DIBserviceProvider> DBserviceProviders = null;

				if (!string.IsNullOrEmpty(companyType))
				{
					// Type names are compared exactly, so "oem" or "partner" fall to the default
					// case and no query runs.
					switch (companyType)
					{
						case "OEM":
						case "Endcustomer":
						case "Other":
							break;

						case "DRAVEVIO":
							// "DRAVEVIO" providers are those whose company name contains that
							// text.
							DBserviceProviders = (from provider in database.DIBserviceProviders where (provider.Company_Name.Contains("DRAVEVIO")) select provider).ToList();
							break;

						case "Partner":
							// "Partner" returns the complement of the previous case: every
							// provider whose company name does not contain that text.
							DBserviceProviders = (from provider in database.DIBserviceProviders where (!provider.Company_Name.Contains("DRAVEVIO")) select provider).ToList();
							break;

						default:
							break;
					}
				}
				else
				{
					var faultResult = new Result() { MessageCode = "1", Description = "Company type parameter missing" };
					throw new FaultException<Result>(faultResult, new FaultReason("Company list fetching failed"), new FaultCode("Sender"));
				}

				// An empty query result leaves serviceProviders null.
				if (DBserviceProviders != null && DBserviceProviders.Count > 0)
                {
                    serviceProviders = new List<ServiceProvider>();

                    foreach (var provider in DBserviceProviders)
                    {
                        ServiceProvider mapProvider = _mapper.Map<DRAVEVIO.BELVIVAN.ListsDB.Models.DIBserviceProvider, ServiceProvider>(provider);
                        serviceProviders.Add(mapProvider);
                    }
                }

                return serviceProviders;
            }
			catch(Exception e)
			{
                var result = new Result { MessageCode = "2", Description = e.Message };
                throw new FaultException<Result>(result, new FaultReason("Company list fetching failed"), new FaultCode("Sender"));
			}
		}

		#endregion

	    #endregion

		#region Service methods for Drives Installed Base - DIB users, UIsolution portal

		#region User access

	    /// <summary>
	    /// Validates the SAML token, then replaces the identity with one enriched by _userUtils
	    /// from ADAM user data. The applicationSource parameter plays no part in this.
	    /// </summary>
	    public ClaimsIdentity ValidateSAMLtoken(string SAMLtoken, string applicationSource)
	    {
			// Every fault from this method uses this reason text. Only the MessageCode differs
			// between the cases below.
			string message = "Security token validation failed";
			try
		    {
				var claimsIdentity = SamlTokenValidation.validateSAMLtoken(SAMLtoken);

				claimsIdentity = _userUtils.GetADAMuserData(claimsIdentity);

			    return claimsIdentity;
			}
			catch (UnauthorizedAccessException ex)
			{
				// Unauthorized errors map to "3". Unlike most methods in this service, both
				// argument errors and any other exception map to "1" here.
				var result = new Result { MessageCode = "3", Description = ex.Message };
				throw new FaultException<Result>(result, new FaultReason(message), new FaultCode("Sender"));
			}
			catch (ArgumentException ex)
			{
				var result = new Result { MessageCode = "1", Description = ex.Message };
				throw new FaultException<Result>(result, new FaultReason(message), new FaultCode("Sender"));
			}
			catch (Exception ex)
			{
				var result = new Result { MessageCode = "1", Description = ex.Message };
				throw new FaultException<Result>(result, new FaultReason(message), new FaultCode("Sender"));
			}
	    }

	    /// <summary>
	    /// Builds a claims identity that carries the caller's installed-base profile as custom
	    /// claims. A blocked user gets MessageCode "3" instead.
	    /// </summary>
	    public ClaimsIdentity GetUserDIBprofile(string SAMLtoken, ClaimsIdentity userClaims, string applicationSource)
	    {
			try
		    {
				//if SAML token is passed on, we convert it to claims!!
				if(!string.IsNullOrEmpty(SAMLtoken) && userClaims == null)
				{
					// Uses the encoded-token variant, whereas ValidateSAMLtoken uses
					// validateSAMLtoken.
					userClaims = SamlTokenValidation.validateSAMLtokenEncoded(SAMLtoken);
				}
			    //validate claims
				_userUtils.validateUserClaims(userClaims);

			    // For a user who is not blocked, the email claim is read, the ADAM profile is
			    // loaded by that email and mapped, a verification key is added, and the profile
			    // fields are attached as claims.
			    if (!_userUtils.GetUserBlockStatus(userClaims))
				{
					//Get user email through claims
					string email = userClaims.Claims.FirstOrDefault(c => c.Type == ClaimTypes.Email).Value;

					//create user data based on email using ADAMDAL
					var userData = new ADAMDAL().GetUserData(email);

					//map to profile
					var profile = _mapper.Map<DRAVEVIO.BELVIVAN.ServiceLayer.UserProfile, DIBuserProfile>(userData);

					//generate verification key
					profile = _userUtils.generateVerificationKey(profile);

					//add custom claims
					userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBcompanyID", profile.CompanyID, null, "DrivesInstalledBase"));
					// Each profile field is added as its own claim with issuer
					// "DrivesInstalledBase". The Claim constructor rejects a null value with
					// ArgumentNullException, which the catch below reports as MessageCode "1", so
					// every field added here must be non-null.
					userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBcertifiedStartup", profile.CertifiedStartup, null, "DrivesInstalledBase"));
					userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBcountry", profile.Country, null, "DrivesInstalledBase"));
					userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBdownloadPuzzleOrders", profile.DownloadPuzzleOrders, null, "DrivesInstalledBase"));
					userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBdownloadPuzzleSW", profile.DownloadPuzzleSW, null, "DrivesInstalledBase"));
					userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBstate", profile.State, null, "DrivesInstalledBase"));
					userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBuserDisplayName", profile.UserDisplayName, null, "DrivesInstalledBase"));
					userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBuserRole", profile.UserRole, null, "DrivesInstalledBase"));
					userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBuserType", profile.UserType, null, "DrivesInstalledBase"));
					userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBverificationKey", profile.VerificationKey, null, "DrivesInstalledBase"));
					userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBemail", profile.Email, null, "DrivesInstalledBase"));

					// Returns the same identity object the caller passed in, now carrying the
					// added claims.
					return userClaims;
				}

				// Reached only when the user is blocked.
				throw new UnauthorizedAccessException("User blocked");
		    }
			catch (ArgumentException ex)
			{
				var result = new Result { MessageCode = "1", Description = ex.Message };
				throw new FaultException<Result>(result, new FaultReason("User profile retrieval failed"), new FaultCode("Sender"));
			}
			catch (UnauthorizedAccessException ex)
			{
				var result = new Result { MessageCode = "3", Description = ex.Message };
				throw new FaultException<Result>(result, new FaultReason("User profile retrieval failed"), new FaultCode("Sender"));
			}
			catch (Exception ex)
			{
				var result = new Result { MessageCode = "2", Description = ex.Message };
				throw new FaultException<Result>(result, new FaultReason("User profile retrieval failed"), new FaultCode("Sender"));
			}
	    }

		/// <summary>
		/// Validates user by email address and return DIB user profile with additional information.
		/// </summary>
		/// <param name="email">User email address</param>
		/// <returns>DIBuserProfile</returns>
		public DIBuserProfile GetUserDIBprofileV2(string email)
	    {
			// Block status is read once and placed in both return shapes, so a blocked user still
			// receives a profile and the caller decides what to do.
			bool blocked;

			try
			{
				// A null or empty email skips everything and ends in the ArgumentException below,
				// which is reported as MessageCode "1".
				if (!String.IsNullOrEmpty(email))
				{
					blocked = _userUtils.GetUserBlockStatus(email);

					// The block status is read before this lookup, so a block-status failure is
					// reported even when the user has no stored profile.
					DRAVEVIO.BELVIVAN.ServiceLayer.UserProfile userData = _adamdal.GetUserData(email);

					//check that userprofile was found
					if (userData != null)
					{
						//map to profile
						var profile = _mapper.Map<DRAVEVIO.BELVIVAN.ServiceLayer.UserProfile, DIBuserProfile>(userData);
						//generate verification key
						profile = _userUtils.generateVerificationKey(profile);
						// ProfileStatus true marks a profile found in the store. The default
						// profile below sets it to false.
						profile.ProfileStatus = true;
						profile.BlockStatus = blocked;		
							
						return profile;
					}

					// Default profile for an unknown email: role "BU", PDMdocuments "5", and no
					// stored profile.
					DIBuserProfile newUser = new DIBuserProfile
					{
						UserRole = "BU",
						Email = email,
						PDMdocuments = "5",
						ProfileStatus = false,
						BlockStatus = blocked
					};					

					if (email.Contains("dravevio"))
					{
						newUser.UserType = "DRAVEVIO";
					}
					else
					{
						newUser.UserType = "EXT";
					}

					return newUser;
				}

				throw new ArgumentException("No email address provided.");
				
			}
			catch (ArgumentException e)
			{
				var result = new Result { MessageCode = "1", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("User profile retrieval failed"), new FaultCode("Sender"));
			}
			catch (UnauthorizedAccessException e)
			{
				var result = new Result { MessageCode = "3", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("User profile retrieval failed"), new FaultCode("Sender"));
			}
			catch (Exception e)
			{
				var result = new Result { MessageCode = "2", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("User profile retrieval failed"), new FaultCode("Sender"));
			}		    
	    }

	    #endregion

		#region Drive by S/N

		/// <summary>
		/// Gets drive dataset from database (Sap via ADAM) for single drive based on serial number -with authorisation
        /// </summary>
		/// <param name="DIBuser"></param>
		/// <param name="serialNumber"></param>
		/// <returns></returns>
		public Drive GetDriveDetailsV2(string serialNumber, string SAMLtoken, ClaimsIdentity userClaims, DIBuserProfile DIBuser, string applicationSource)
	    {
			// Set only when a drive is found. All other outcomes end in a fault.
			Drive driveDataContracts = null;
			DRAVEVIO.BELVIVAN.Data.Drive drive = null;
		    // True only when the authorisation check passes. It is returned in UserAuthorization
		    // rather than used to refuse the request.
		    var success = false;
			
			try
			{
				//validate serial number
				validateParameter(serialNumber);

				//validate user
				var userProfile = _userUtils.getAndValidateUserProfile(SAMLtoken, userClaims, DIBuser);

				// A blocked user skips the lookup and reaches the UnauthorizedAccessException
				// below, which is reported as MessageCode "3".
				if(!userProfile.BlockStatus)
				{
					var drivesearchDal = DRAVEVIO.BELVIVAN.ServiceLayer.Factory.GetDriveSearchDAL();
					// The DAL expects the service-layer profile type, so the validated profile is
					// mapped into it first.
					DRAVEVIO.BELVIVAN.ServiceLayer.UserProfile userProfileTemp = _mapper.Map<DIBuserProfile, DRAVEVIO.BELVIVAN.ServiceLayer.UserProfile>(userProfile);
					drive = drivesearchDal.GetSingleDriveBasicDetailsBySerial(serialNumber, true, true, false, true, false, userProfileTemp);

					if (drive != null)
					{
						// A failed check does not stop the method: the drive is still returned,
						// with UserAuthorization set to false.
						if (Validation.AuthorizationValidation.checkAuthorization(drive))
						{
							success = true;
						}

						//get maintenance plan for drive
						MaintenanceCalc.GetMaintenancePlanForDrive(drive, 1);

						driveDataContracts = _mapper.Map<DRAVEVIO.BELVIVAN.Data.Drive, Drive>(drive);
						driveDataContracts.UserAuthorization = success;
						// Fleet membership is computed from the user's company and the serial
						// number.
						driveDataContracts.InFleet = DriveUtils.partOfFleet(userProfile.CompanyID, serialNumber);

						// An authorised drive always counts as in the fleet. For example,
						// partOfFleet false and authorised true gives InFleet true, while
						// unauthorised and not in the fleet stays false.
						if (!driveDataContracts.InFleet && success)
							driveDataContracts.InFleet = true;

						return driveDataContracts;

					}

					// Reached when the DAL returns no drive. It is reported as MessageCode "2".
					throw new Exception("Could not receive drive data for given serialnumber");
				}
				
				throw new UnauthorizedAccessException("User blocked");
			}
			catch (ArgumentException e)
			{
				var result = new Result { MessageCode = "1", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("Drive details search failed"), new FaultCode("Sender"));
			}
			catch (UnauthorizedAccessException e)
			{
				var result = new Result { MessageCode = "3", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("Drive details search failed"), new FaultCode("Sender"));
			}
			catch (Exception e)
			{
				// Appending e.InnerException to the text calls its ToString, which adds the inner
				// exception's type, message and stack trace. A null inner exception adds nothing.
				var result = new Result { MessageCode = "2", Description = e.Message + e.InnerException };
				throw new FaultException<Result>(result, new FaultReason("Drive details search failed"), new FaultCode("Sender"));
			}
			
		}

		#endregion

		#region Drive Registration

		/// <summary>
		/// Validates registration data -if results>0 returns validation error
		/// Calls _registrationTools.RegisterDrives to send registration data to SAP
		/// If no results -> call _registrationTools.StartRegistrationWorkflow if registration 
		/// to SAP was successful
		/// </summary>
		/// <param name="DIBuser"></param>
		/// <param name="regData"></param>
		/// <returns></returns>
		public RegistrationResult RegisterDrivesV2(RegistrationData regData, string SAMLtoken, ClaimsIdentity userClaims, DIBuserProfile DIBuser, string applicationSource)
	    {
			// Authorised registration. Unlike RegisterDrives, invalid data here raises a fault
			// with MessageCode "1" instead of returning the validation results.
			try
		    {
				var returnResults = new RegistrationResult();

				//validate user
				var userProfile = _userUtils.getAndValidateUserProfile(SAMLtoken, userClaims, DIBuser);

				// A blocked user skips all registration work and reaches the
				// UnauthorizedAccessException below.
				if(!userProfile.BlockStatus)
				{
					// An empty list from validation means the data can be registered.
					returnResults.Results = RegistrationValidation.ValidateRegistrationData(regData);					

					if (returnResults.Results.Count == 0)
					{
						var registrationData = _mapper.Map<RegistrationData, DRAVEVIO.BELVIVAN.Data.RegistrationData>(regData);

						// Blanks the mapped site's coordinates, as RegisterDrives does.
						if (registrationData.Site != null)
						{
							//cleaning 360 links, so that 360 pushpins do not appear on Google Maps
							registrationData.Site.CoordinateLongitude = "";
							registrationData.Site.CoordinateLatitude = "";
						}

						RegistrationTools registrationTools = null;

						//Create method parameter based on user profile information
						DRAVEVIO.BELVIVAN.ServiceLayer.UserProfile userProfileTemp = null;

						if (userProfile != null)
						{
							// The validated installed-base profile is mapped to the service-layer
							// profile that RegistrationTools and RegisterDrives take.
							userProfileTemp = _mapper.Map<DIBuserProfile, DRAVEVIO.BELVIVAN.ServiceLayer.UserProfile>(userProfile);
						}
						//If a user profile is not available
						else
						{
							// Fallback profile: a bare "BU" profile that carries the registerer's
							// email and name from the form.
							userProfileTemp = GetUserProfile();
							userProfileTemp.Email = regData.Registerer.Email;
							userProfileTemp.UserDisplayName = regData.Registerer.Name;
						}

						registrationTools = new RegistrationTools(userProfileTemp, _mapper, _adamdal);                    

						#region Create end customer etc

						//if the user is registering end customer
						var regEndCustomer = regData.EndCustomer;

						// A new end customer is created when only a name is given. Unlike
						// RegisterDrives, this does not first create registrationData.EndCustomer,
						// so the mapping must have produced it.
						if (String.IsNullOrEmpty(regEndCustomer.ID) && !String.IsNullOrEmpty(regEndCustomer.Name))
						{
							//copy address information from Site
							registrationTools.CopyAddressDetails(regData.EndCustomer, regData.Site);
							// The new company id is stored on the mapped end customer, where site
							// creation and the contact lookup read it.
							registrationData.EndCustomer.CompanyId = registrationTools.CreateNewCompany(regData.EndCustomer);
						}

						//if channel partner has changed
						if (regData.Channel != null && String.IsNullOrEmpty(regData.Channel.ID) && !String.IsNullOrEmpty(regData.Channel.Name))
						{
							// As with the end customer, ChannelOEM must already exist on the
							// mapped data. This method has no "PU" channel fallback.
							registrationData.ChannelOEM.CompanyId = registrationTools.CreateNewCompany(regData.Channel);
						}

						// A new site is created when only a name is given. It is linked to the
						// end-customer company id resolved above, so the order of these blocks
						// matters.
						if (String.IsNullOrEmpty(regData.Site.ID) && !String.IsNullOrEmpty(regData.Site.Name))
						{
							//Site.EndCustomerId will be used as a parameter in order to update field 'Anzwe' in Location.
							regData.Site.EndCustomerId = registrationData.EndCustomer.CompanyId;
							registrationData.Site.ID = registrationTools.CreateNewSite(regData.Site);

							if (registrationData.Site != null && !String.IsNullOrEmpty(registrationData.Site.ID))
							{
								// With both a building and a room, the building is found by name
								// within the new site or created, then the room is found by name
								// within that building or created.
								if (regData.Building != null && regData.Room != null)
								{
									BELVIVAN.Data.Building existingBuilding = registrationTools.getExistingBuilding(regData.Building.Name, registrationData.Site.ID);

									if (existingBuilding == null)
									{
										BELVIVAN.Data.Building building = new BELVIVAN.Data.Building();
										building.Name = regData.Building.Name;
										building.Description = regData.Building.Description;
										BELVIVAN.Data.Result locationResult;
										existingBuilding = registrationTools.createBuilding(building, registrationData.Site.ID, userProfileTemp, out locationResult);
									}

									// Only the first drive in registrationData.Drives gets the
									// building id. Further drives in the same request get no
									// location ids from this branch.
									registrationData.Drives.FirstOrDefault().BuildingID = existingBuilding.ID;

									BELVIVAN.Data.Room existingRoom = registrationTools.getExistingRoom(existingBuilding.ID, regData.Room.Name, registrationData.Site.ID);

									if (existingRoom == null)
									{
										BELVIVAN.Data.Result locationResult;
										BELVIVAN.Data.Room room = new BELVIVAN.Data.Room();
										room.Name = regData.Room.Name;
										existingRoom = registrationTools.createRoom(existingBuilding, room, registrationData.Site.ID, userProfileTemp, out locationResult);
									}
									// Room id goes on the first drive only, matching the building
									// assignment above.
									registrationData.Drives.FirstOrDefault().RoomID = existingRoom.ID;
								}
								else if (regData.Building != null && regData.Room == null)
								{
									registrationTools.CreateLocations(regData.Building, null, null, registrationData);
								}
							}
						}
						else if (!String.IsNullOrEmpty(regData.Site.ID) && regData.Building != null && !String.IsNullOrEmpty(regData.Building.Name))
						{
							if (regData.Building != null && regData.Room != null)
							{
								BELVIVAN.Data.Building existingBuilding = registrationTools.getExistingBuilding(regData.Building.Name, regData.Site.ID);

								if (existingBuilding == null)
								{
									BELVIVAN.Data.Building building = new BELVIVAN.Data.Building();
									building.Name = regData.Building.Name;
									building.Description = regData.Building.Description;
									BELVIVAN.Data.Result locationResult;
									existingBuilding = registrationTools.createBuilding(building, regData.Site.ID, userProfileTemp, out locationResult);
								}

								// Again only the first drive receives the building id.
								registrationData.Drives.FirstOrDefault().BuildingID = existingBuilding.ID;

								BELVIVAN.Data.Room existingRoom = registrationTools.getExistingRoom(existingBuilding.ID, regData.Room.Name, regData.Site.ID);

								if (existingRoom == null)
								{
									BELVIVAN.Data.Result locationResult;
									BELVIVAN.Data.Room room = new BELVIVAN.Data.Room();
									room.Name = regData.Room.Name;
									existingRoom = registrationTools.createRoom(existingBuilding, room, regData.Site.ID, userProfileTemp, out locationResult);
								}
								// Again only the first drive receives the room id.
								registrationData.Drives.FirstOrDefault().RoomID = existingRoom.ID;
							}
							else if (regData.Building != null && regData.Room == null)
							{
								// Existing site, building but no room: CreateLocations creates the
								// building.
								registrationTools.CreateLocations(regData.Building, null, null, registrationData);
							}
						}

						// The contact is resolved against the end-customer company id after any
						// company creation. Its id is stored on the mapped site.
						if (regData.EndCustomer != null && !String.IsNullOrEmpty(registrationData.EndCustomer.CompanyId) 
                            && regData.EndCustomerContact != null)
						{
				            registrationData.Site.ContactId = registrationTools.GetContactIdForRegistration(registrationData.EndCustomer.CompanyId, regData.EndCustomerContact);
						}

						#endregion

						var registeredSerialNumbers = new List<string>();
						registrationData.RegisterFullDrive = true;
				        // An empty applicationSource falls back to "DriveBase", the value
				        // RegisterDrives always sends.
				        if (string.IsNullOrEmpty(applicationSource))
				        {
							applicationSource = "DriveBase";
				        }
						// An empty result means registration succeeded and the workflow may start.
						var registerResult = registrationTools.RegisterDrives(registrationData, userProfileTemp, applicationSource);

						//if all ok start the registration workflow
						if (registerResult.Count == 0)
						{
							var registryResults = new List<Result>();
							// Runs only after a successful registration. It uses the same mapped
							// data and profile.
							registrationTools.StartRegistrationWorkflow(registrationData, userProfileTemp);

							foreach (var regInfo in regData.RegistrationInfo)
							{
								registeredSerialNumbers.Add(regInfo.SerialNumber);
							}
							//get the drive for return values again
							returnResults.RegisteredDrives = registrationTools.GetRegisteredDrives(registeredSerialNumbers, out registryResults);

							if (registryResults != null && registryResults.Any())
							{
								returnResults.Results.AddRange(registryResults);
							}
						}
						else
						{
							// Registration problems are returned in Results, not as a fault, and
							// no workflow starts.
							returnResults.Results.AddRange(registerResult);
						}
					}
					else
					{
						//user gave data for registration, but it did not pass our checks...
						var failMessage = "";
						// Validation descriptions are joined with no separator. For example, "A"
						// and "B" give "Registration data not valid: AB".
						foreach (Result r in returnResults.Results)
						{
							failMessage += r.Description;
						}

						throw new ArgumentException("Registration data not valid: " + failMessage);
					}

					return returnResults;
				}

				// Blocked users end here and are reported as MessageCode "3".
				throw new UnauthorizedAccessException("User blocked");
				
			}
			catch (ArgumentException e)
			{
				var result = new Result { Description = e.Message, MessageCode = "1" };
				throw new FaultException<Result>(result, new FaultReason("Registration failed"), new FaultCode("Sender"));
			}
			catch (UnauthorizedAccessException e)
			{
				var result = new Result { Description = e.Message, MessageCode = "3" };
                throw new FaultException<Result>(result, new FaultReason("Registration failed"), new FaultCode("Sender"));
			}
			catch (Exception e)
			{
				var result = new Result { Description = e.Message, MessageCode = "2" };
                throw new FaultException<Result>(result, new FaultReason("Registration failed"), new FaultCode("Sender"));

			}            
	    }

		#endregion
		
		#region Service events

	    /// <summary>
		/// Saves new service event to database 
		/// </summary>
		/// <param name="DIBuser"></param>
		/// <param name="serviceEvent"></param>
		/// <returns></returns>
		public List<Result> CreateNewServiceEventV2(ServiceEvent serviceEvent, string SAMLtoken, ClaimsIdentity userClaims, DIBuserProfile DIBuser, string applicationSource, string customerEmail)
	    {
			// Wraps the single email in a list and delegates. A null or empty email is skipped
			// when the event is saved, so no customer email row is stored for it.
			return CreateNewServiceEventV3(serviceEvent, SAMLtoken, userClaims, DIBuser, applicationSource, new List<string>() { customerEmail });
		    
	    }

	    public List<Result> CreateNewServiceEventV3(ServiceEvent serviceEvent, string SAMLtoken, ClaimsIdentity userClaims, DIBuserProfile DIBuser, string applicationSource, List<string> customerEmailsList)
	    {
		    // Maps the older contract to ServiceEventV2 so that V2, V3 and V4 all end in the same
		    // V4 logic.
		    var serviceEventWithFileData =
			    _mapper.Map<ServiceEvent, DRAVEVIO.Drives.DriveBase.DataContracts.ServiceEvent.ServiceEventV2>(serviceEvent);

			return CreateNewServiceEventV4(serviceEventWithFileData, SAMLtoken, userClaims, DIBuser, applicationSource, customerEmailsList);
		}

		/// <summary>
		/// Saves new service event to database 
		/// </summary>
		/// <param name="DIBuser"></param>
		/// <param name="serviceEvent"></param>
		/// <returns></returns>
		public List<Result> CreateNewServiceEventV4(DRAVEVIO.Drives.DriveBase.DataContracts.ServiceEvent.ServiceEventV2 serviceEvent, string SAMLtoken, ClaimsIdentity userClaims, DIBuserProfile DIBuser, string applicationSource, List<string> customerEmailsList)
		{
			// Validation errors and save failures both come back as faults. On success the list
			// holds only the save result.
			try
			{
				//validate user
				var userProfile = _userUtils.getAndValidateUserProfile(SAMLtoken, userClaims, DIBuser);

				// A blocked user raises a plain Exception, which is reported as MessageCode "2",
				// not the "3" other methods use for blocked users.
				if (userProfile.BlockStatus)
				{
					throw new Exception("User blocked");
				}
				
				//validate service event data
				var createResults = ServiceEventValidation.ValidateNewServiceEvent(serviceEvent);

				if (createResults.Count == 0)
				{
					// The mapped entity is saved together with the caller's profile. When the
					// event has no provider, the save step finds or builds one from the profile's
					// company.
					var serviceEventDb = _mapper.Map<DRAVEVIO.Drives.DriveBase.DataContracts.ServiceEvent.ServiceEventV2, DRAVEVIO.BELVIVAN.ServiceEventDB.ServiceEvent>(serviceEvent);					
					return new List<Result>() { CreateNewServiceEventToDatabase(serviceEventDb, userProfile, customerEmailsList) };
				}

				//validation issues exist -> build result string and throw an exception
				string resultString = null;
				// Validation results are joined with ", " between entries. Each Result is turned
				// into text by its ToString.
				foreach (Result r in createResults)
				{
					if (!string.IsNullOrEmpty(resultString))
					{
						resultString = resultString + ", " + r;
					}
					else
					{
						resultString = resultString + r;
					}
				}

				throw new ArgumentException("Service event data validation failed. Errors: " + resultString);
				
			}
			catch (ArgumentException e)
			{
				var result = new Result { MessageCode = "1", Description = e.Message };
				// The fault reason ends with the inner exception text, which is empty when there
				// is none.
				throw new FaultException<Result>(result, new FaultReason("New service event creation failed: " + e.InnerException), new FaultCode("Sender"));
			}
			catch (UnauthorizedAccessException e)
			{
				var result = new Result { MessageCode = "3", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("New service event creation failed: " + e.InnerException), new FaultCode("Sender"));
			}
			catch (Exception e)
			{
				var result = new Result { MessageCode = "2", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("New service event creation failed: " + e.InnerException), new FaultCode("Sender"));
			}
		}

		/// <summary>
		/// Saves new service event with QR code
		/// QR parsed from string dataset, converted to .txt file (stored in FileDB) and JSON object (stored in ConditionDataDB)
		/// </summary>
		/// <param name="DIBuser"></param>
		/// <param name="QRCode"></param>
		/// <returns></returns>
		public List<Result> CreateNewServiceEventWithQRCodeV2(string QRCode, string SAMLtoken, ClaimsIdentity userClaims, User user, DIBuserProfile DIBuser, string applicationSource, string customerEmail)
		{
			// Holds the single save result once the QR data has been stored. It stays empty when
			// the QR content cannot be read.
			var createResults = new List<Result>();

			try
			{
				//validate user profile
				var userProfile = _userUtils.getAndValidateUserProfile(SAMLtoken, userClaims, DIBuser);

				if (!userProfile.BlockStatus)
				{
					var settings = DRAVEVIO.BELVIVAN.ServiceLayer.Factory.GetConfigurationManager().ReadSettings();
                    // This context is used only to look up the user's service provider by company
                    // id.
                    var context = new ServiceEventContext();
					var qrProcessor = new DRAVEVIO.BELVIVAN.Processing.QRCodeProcessor(HostingEnvironment.ApplicationPhysicalPath + settings["QRSettingsFile"]);

                    // The raw QR string is stored before parsing, as in
                    // CreateNewServiceEventWithQRCode.
                    DRAVEVIO.BELVIVAN.Processing.QRCode qrOriginalDb = _conditionDataUpload.SaveOriginalQrData(QRCode);
                    DRAVEVIO.BELVIVAN.Processing.QRCode qrCodeContent = qrProcessor.ReadQRCodeContent(QRCode, qrOriginalDb);

					if (qrCodeContent != null)
					{
						// The parsed QR text becomes the event's file, encoded as UTF-8.
						var fileBytes = System.Text.Encoding.UTF8.GetBytes(qrCodeContent.ParsedQRCode);

                        DRAVEVIO.BELVIVAN.ServiceEventDB.ServiceEvent serviceEventDb = new DRAVEVIO.BELVIVAN.ServiceEventDB.ServiceEvent()
                        {
                            EventType = "Drive QR code data"
                        };

                        // With a validated profile, the engineer comes from the profile. The
                        // provider is taken from the service-event store by company id; when none
                        // is found it stays null, and the save step resolves it from the same
                        // profile.
                        if (userProfile != null)
                        {
                            serviceEventDb.FieldServiceEngineer =
                                new DRAVEVIO.BELVIVAN.ServiceEventDB.FieldServiceEngineer()
                                {
                                    Name = userProfile.UserDisplayName,
                                    Email = userProfile.Email
                                };
                            var provider =
                                context.ServiceProviderSet.FirstOrDefault(
                                    p => p.CompanyId == userProfile.CompanyID);
                            if (provider != null)
                            {
                                serviceEventDb.ServiceProvider = provider;
                            }
                        }
                        else if (user != null && userProfile == null)
                        {
                            serviceEventDb.FieldServiceEngineer =
                                new DRAVEVIO.BELVIVAN.ServiceEventDB.FieldServiceEngineer() { Name = user.Name, Email = user.Email };
                            serviceEventDb.ServiceProvider = new DRAVEVIO.BELVIVAN.ServiceEventDB.ServiceProvider() { Name = user.CompanyName };
                        }
                        else
                            throw new ArgumentException("No user information nor DIB user profile provided.");
                        
                        serviceEventDb.ReportingDate = DateTime.Now;
                        serviceEventDb.File = fileBytes;
                        // File name pattern as in the V1 QR method: serial number plus the
                        // culture-formatted short date.
                        serviceEventDb.FileName = "QRDataFile_" + qrCodeContent.SerialNumber + "_" +
                                                  DateTime.Today.Date.ToShortDateString() + ".txt";
                        serviceEventDb.SerialNumber = qrCodeContent.SerialNumber;


                        // Saving first gives serviceEventDb its Id, which the upload below uses.
                        // The single customer email is wrapped in a list.
                        createResults.Add(CreateNewServiceEventToDatabase(serviceEventDb, userProfile, new List<string>() { customerEmail }));

                        //UPLOAD DATA TO DATABASE
                        _conditionDataUpload.UploadQRdata(qrCodeContent, serviceEventDb.Id);
                        // A parsing failure replaces the original exception with a fixed message,
                        // reported as MessageCode "2". The event and the uploaded QR data stay
                        // stored.
                        try
                        {
                            _conditionDataUpload.ParseParameterDataInDB(qrCodeContent.Id, false);
                        }
                        catch (Exception)
                        {
                            throw new Exception("ParseParameterDataInDB failed");
                        }
                    }
				}
				else
				{
					throw new UnauthorizedAccessException("User blocked");
				}

				
			}
            catch (ArgumentException e)
            {
                var result = new Result { MessageCode = "1", Description = e.Message };
                throw new FaultException<Result>(result, new FaultReason("New service event creation failed"), new FaultCode("Sender"));
            }
			catch (UnauthorizedAccessException e)
			{
				var result = new Result { MessageCode = "3", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("New service event creation failed"), new FaultCode("Sender"));
			}
			catch (Exception e)
			{
				var result = new Result { MessageCode = "2", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("New service event creation failed"), new FaultCode("Sender"));
			}

			return createResults;
		}
        #endregion

		#region Customers

	    /// <summary>
		/// Search companies for Drive Installed Base v2 using UserProfile
		/// </summary>
		/// <param name="DIBuser"></param>
		/// <param name="country"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public List<Company> GetCompanyListV2(string country, string name, string SAMLtoken, ClaimsIdentity userClaims, DIBuserProfile DIBuser, string applicationSource)
	    {
			// Filled only for a user who is not blocked and gave both parameters.
			List<Company> company = new List<Company>();
            try
			{
				//validate user
				var userProfile = _userUtils.getAndValidateUserProfile(SAMLtoken, userClaims, DIBuser);

				// Checked after user validation, so an invalid or blocked user is reported before
				// missing parameters.
				if (string.IsNullOrEmpty(country) || string.IsNullOrEmpty(name))
				{
					throw new ArgumentException("Country and/or company name parameter empty.");
				}

				if(!userProfile.BlockStatus)
				{
					UserProfile userProfileTemp = null;
					var companyDALm = DRAVEVIO.BELVIVAN.ServiceLayer.Factory.GetCompanyDAL();

					//Create method parameter based on user profile information
					if (userProfile != null)
					{
						// The DAL receives the caller's mapped profile, so results reflect that
						// user instead of a bare "BU" profile.
						userProfileTemp = _mapper.Map<DIBuserProfile, UserProfile>(userProfile);
					}
					else
					{
						userProfileTemp = GetUserProfile();
					}

					// A null list from the DAL leaves the result empty.
					List<DRAVEVIO.BELVIVAN.Data.Company> companyList = companyDALm.GetCompanyList(country, name, userProfileTemp);

					if (companyList != null)
					{
						foreach (var comp in companyList)
						{
							company.Add(_mapper.Map<DRAVEVIO.BELVIVAN.Data.Company, Company>(comp));
						}
					}			
					
					return company;
				}

				throw new UnauthorizedAccessException("User blocked");
			}
			catch (ArgumentException e)
			{
				var result = new Result { MessageCode = "1", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("Company list query failed"), new FaultCode("Sender"));
			}
			catch (UnauthorizedAccessException e)
			{
				var result = new Result { MessageCode = "3", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("Company list query failed"), new FaultCode("Sender"));
			}
			catch (Exception e)
			{
				var result = new Result { MessageCode = "2", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("Company list query failed"), new FaultCode("Sender"));
			}
		}

		/// <summary>
		/// Search company details for Drive Installed Base v2 using UserProfile
		/// </summary>
		/// <param name="DIBuser"></param>
		/// <param name="companyId"></param>
		/// <param name="guid"></param>
		/// <returns></returns>
		public Company GetCompanyDetailsV2(string companyId, string guid, string SAMLtoken, ClaimsIdentity userClaims, DIBuserProfile DIBuser, string applicationSource)
	    {
			// Stays null when no company matches, and null is then returned without a fault.
			Company companyDataContract = null;

			try
			{
				//validate user
				var userProfile = _userUtils.getAndValidateUserProfile(SAMLtoken, userClaims, DIBuser);

				//User not blocked, ok
				if (!userProfile.BlockStatus)
				{
					UserProfile userProfileTemp = null;
					var companyDALm = DRAVEVIO.BELVIVAN.ServiceLayer.Factory.GetCompanyDAL();

					//Create method parameter based on user profile information
					if (userProfile != null)
					{
						userProfileTemp = _mapper.Map<DIBuserProfile, UserProfile>(userProfile);
					}
					else
					{
						userProfileTemp = GetUserProfile();
					}

					//Call DIBDB api to get company details
					DRAVEVIO.BELVIVAN.Data.Company company = companyDALm.GetCompanyDetails(companyId, guid, userProfileTemp);

					//Company found -> attach to return value
					if (company != null)
					{
						companyDataContract = _mapper.Map<DRAVEVIO.BELVIVAN.Data.Company, Company>(company);
					}

					return companyDataContract;
				}

				// This method has only a general catch, so blocked users and argument errors alike
				// are reported as MessageCode "2".
				throw new Exception("User blocked");
			}
			catch (Exception e)
			{
				var result = new Result { MessageCode = "2", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("Company details query failed"), new FaultCode("Sender"));
			}            
		}

		#endregion

		#region Sites

		/// <summary>
		/// Search site list based on end customer ID
		/// </summary>
		/// <param name="country"></param>
		/// <param name="companyId"></param>
		/// <returns></returns>
		public List<Site> GetSiteListV2(string country, string companyId, string SAMLtoken, ClaimsIdentity userClaims, DIBuserProfile DIBuser, string applicationSource)
	    {
		    // Holds the mapped sites after the country filter.
		    List<Site> sites = new List<Site>();

			try
			{
				// The user is validated before parameters are checked, so user errors win over
				// missing parameters.
				var userProfile = _userUtils.getAndValidateUserProfile(SAMLtoken, userClaims, DIBuser);

				//check if mandatory values are empty
				if (string.IsNullOrEmpty(country) || string.IsNullOrEmpty(companyId))
				{
					// Both country and company id are required here, whereas GetSiteList accepts
					// an empty country.
					throw new ArgumentException("Country and/or companyId paremeters missing or empty.");
				}

				if (!userProfile.BlockStatus)
				{
					var siteDALm = DRAVEVIO.BELVIVAN.ServiceLayer.Factory.GetSiteDAL();
					//Always fetch all sites, filter based on country
					var userProfileTemp = new UserProfile();
					var siteDetails = siteDALm.GetSiteListByEndCustomerId(companyId, userProfileTemp);

					if (siteDetails != null)
					{
						foreach (var siteDetail in siteDetails)
						{
							sites.Add(_mapper.Map<DRAVEVIO.BELVIVAN.Data.Site, Site>(siteDetail));
						}

						//filter by country
						if (!String.IsNullOrEmpty(country))
							sites = sites.Where(s => s.Country.Equals(country, StringComparison.InvariantCultureIgnoreCase)).ToList();
					}

					return sites;
				}

				throw new UnauthorizedAccessException("User blocked.");
			}
			catch (ArgumentException e)
			{
				var result = new Result { MessageCode = "1", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("Site list query failed"), new FaultCode("Sender"));
			}
			catch (UnauthorizedAccessException e)
			{
				var result = new Result { MessageCode = "3", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("Site list query failed"), new FaultCode("Sender"));
			}
			catch (Exception e)
			{
				var result = new Result { MessageCode = "2", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("Site list query failed"), new FaultCode("Sender"));
			}
		}

		/// <summary>
		/// Search site based on siteId -different for user profile versions
		/// </summary>
		/// <param name="siteId"></param>
		/// <param name="returnDrives"></param>
		/// <returns></returns>
		public Site GetSiteDetailsV2(string siteId, bool returnDrives, bool returnLocations, string SAMLtoken, ClaimsIdentity userClaims, DIBuserProfile DIBuser, string applicationSource)
	    {
			// Stays null when the DAL returns no site.
			Site site = null;

			try
			{
				//validate user
				var userProfile = _userUtils.getAndValidateUserProfile(SAMLtoken, userClaims, DIBuser);

				if (!userProfile.BlockStatus)
				{
					UserProfile userProfileTemp = null;

					//Create method parameter based on user profile information
					if (userProfile != null)
					{
                        // When validateDIBuserProfile returns false, userProfileTemp stays null
                        // and null is passed to the DAL.
                        if (_userUtils.validateDIBuserProfile(userProfile))
						    userProfileTemp = _mapper.Map<DIBuserProfile, UserProfile>(userProfile);
					}
					else
					{
						userProfileTemp = GetUserProfile();
					}

					var siteDALm = DRAVEVIO.BELVIVAN.ServiceLayer.Factory.GetSiteDAL();
					// Unlike GetSiteDetails, the caller decides whether locations are returned.
					var siteDetails = siteDALm.GetSiteDetails(siteId, returnDrives, returnLocations, userProfileTemp);

					if (siteDetails != null)
					{
						site = _mapper.Map<DRAVEVIO.BELVIVAN.Data.Site, Site>(siteDetails);
					}

					return site;

				}

				// Every error in this method, including a blocked user, is reported as MessageCode
				// "2".
				throw new Exception("User blocked");
			}
			catch (Exception e)
			{
				var result = new Result { MessageCode = "2", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("Site details query failed"), new FaultCode("Sender"));
			}                           
		}

		#endregion

		#region User access requests		

        /// <summary>
        /// Stores a new access request unless one already exists for the same email. A duplicate is
        /// reported in the returned list rather than as a fault.
        /// </summary>
        public List<Result> CreateUserAccessRequest(string SAMLtoken, ClaimsIdentity userClaims, DIBuserProfile DIBuser, UserAccessRequest userRequest, string applicationSource)
		{
			var requestResults = new List<Result>();

			try
			{
				var userProfile = _userUtils.getAndValidateUserProfile(SAMLtoken, userClaims, DIBuser);

				if (!userProfile.BlockStatus)
				{
					// One context serves both the duplicate check and the insert.
					var context = new DIBv4UserRequestsContext();

					// A null request returns an empty list with no fault.
					if (userRequest != null)
					{
						List<Result> validationResults = DRAVEVIO.Drives.DriveBase.Validation.UserRequestValidation.validateNewUserAccessRequest(userRequest);
						
						//validation ok -> add new DIB user access request
						if (validationResults.Count == 0)
						{
							NewUserRequest newRequestDb = new NewUserRequest();
							
							// Duplicate check on exact email equality, against requests in any
							// status.
							var existingUserRequest = (from request in context.NewUserRequests where request.Email == userRequest.Email select request).FirstOrDefault();

							if (existingUserRequest != null)
							{
								string resultText = "DIB user access request with email address {0} already exists.";
								// A duplicate gives a result with MessageCode "2" inside the list,
								// and nothing is stored.
								requestResults.Add(new Result() { Description = string.Format(resultText, userRequest.Email), MessageCode = "2" });
							}
							else
							{
								newRequestDb.AdditionalInfo = userRequest.AdditionalInfo;
								newRequestDb.CompanyAddress = userRequest.CompanyAddress;
								newRequestDb.CompanyCity = userRequest.CompanyCity;
								newRequestDb.CompanyCountry = userRequest.CompanyCountry;
								newRequestDb.CompanyID = userRequest.CompanyID;
								newRequestDb.CompanyName = userRequest.CompanyName;
								newRequestDb.CompanyPostal = userRequest.CompanyPostal;
								newRequestDb.CompanyRegion = userRequest.CompanyRegion;
								newRequestDb.CompanySegment = userRequest.CompanySegment;
								newRequestDb.CompanyType = userRequest.CompanyType;
								newRequestDb.Email = userRequest.Email;
								newRequestDb.Firstname = userRequest.Firstname;
								newRequestDb.JobFunction = userRequest.JobFunction;
								newRequestDb.Lastname = userRequest.Lastname;
								newRequestDb.Phone = userRequest.Phone;
								// Created and RequestDate are both set to the server's local time,
								// and every new request starts with status "New request".
								newRequestDb.Created = DateTime.Now;
								newRequestDb.Status = "New request";
								newRequestDb.RequestDate = DateTime.Now;

								context.NewUserRequests.Add(newRequestDb);
								// The request is stored here, before the success result is built.
								context.SaveChanges();

								string resultText = "A new DIB user access request for email address {0} created successfully.";
								requestResults.Add(new Result() { Description = string.Format(resultText, userRequest.Email), MessageCode = "0" });
							}
						}
						//validation failed -> list errors
						else
						{
							// Validation results are appended with no separator between them, and
							// the whole text is reported as MessageCode "1".
							string errorList = "Validation error(s): ";

							foreach (Result r in validationResults)
							{
								errorList += r;
							}

							throw new ArgumentException(errorList);
						}

					}
				}
				else
				{
					throw new UnauthorizedAccessException("User blocked");
				}
			}
			catch (UnauthorizedAccessException e)
			{
				var result = new Result { MessageCode = "3", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("DIB user access request creation failed"), new FaultCode("Sender"));
			}
			catch (ArgumentException e)
			{
				var result = new Result { MessageCode = "1", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("DIB user access request creation failed"), new FaultCode("Sender"));
			}
			catch (Exception e)
			{
				var result = new Result { MessageCode = "2", Description = e.Message };
				throw new FaultException<Result>(result, new FaultReason("DIB user access request creation failed"), new FaultCode("Sender"));
			}         

			return requestResults;
		}

		#endregion

		#region Drive Fleet management

		/// <summary>
		/// Gets drive product tree: Drive type --> drive SN
		/// </summary>
		/// <param name="DIBuser"></param>
		/// <param name="getDrives"></param>
		/// <returns></returns>
		public ProductTree getProductTree(DIBuserProfile DIBuser, Boolean getDrives)
		{		
		    //validation
		    var userProfile = _userUtils.getAndValidateUserProfile(null, null, DIBuser);

		    // The fleet methods have no try/catch, so a blocked user's
		    // UnauthorizedAccessException, and any failure inside validation or DriveUtils,
		    // reaches WCF unwrapped instead of as FaultException<Result>. getDrives is passed as
		    // the text "True" or "False".
		    if (!userProfile.BlockStatus)
				return DriveUtils.getProductTree(userProfile.CompanyID, getDrives.ToString());

			throw new UnauthorizedAccessException("User blocked");
		}

		/// <summary>
		/// Gets drive customer tree: Drive type --> drive SN
		/// </summary>
		/// <param name="DIBuser"></param>
		/// <param name="getDrives"></param>
		/// <returns></returns>
		public CustomerTree getCustomerTree(DIBuserProfile DIBuser, Boolean getDrives)
		{
		    //validation
		    var userProfile = _userUtils.getAndValidateUserProfile(null, null, DIBuser);

		    // Same pattern as getProductTree, but it builds the customer tree for the user's
		    // company.
		    if (!userProfile.BlockStatus)
				return DriveUtils.getCustomerTree(userProfile.CompanyID, getDrives.ToString());

			throw new UnauthorizedAccessException("User blocked");
		}

	    public CustomerTree getCustomerTreeForDriveFamily(DIBuserProfile DIBuser, Boolean getDrives, string driveFamily)
	    {
		    //validation
		    var userProfile = _userUtils.getAndValidateUserProfile(null, null, DIBuser);

		    // Same as getCustomerTree, limited to one drive family.
		    if (!userProfile.BlockStatus)
				return DriveUtils.getCustomerTreeForDriveType(userProfile.CompanyID, getDrives.ToString(), driveFamily);

			throw new UnauthorizedAccessException("User blocked");
	    }

		/// <summary>
		/// Gets only drive names based on site id
		/// </summary>
		/// <param name="DIBuser"></param>
		/// <param name="siteId"></param>
		/// <param name="searchString"></param>
		/// <returns></returns>
		public List<FleetDrive> getSiteDrives(DIBuserProfile DIBuser, string siteID, string searchString)
		{
		    //validation
		    var userProfile = _userUtils.getAndValidateUserProfile(null, null, DIBuser);

		    // Lists the drives of a site, scoped to the user's company and filtered by
		    // searchString.
		    if (!userProfile.BlockStatus)
				return DriveUtils.getSiteDrives(siteID, userProfile.CompanyID, searchString);

			throw new UnauthorizedAccessException("User blocked");
		}

		/// <summary>
		/// Gets only drive names based on end customer id
		/// </summary>
		/// <param name="DIBuser"></param>
		/// <param name="endCustomerID"></param>
		/// <param name="searchString"></param>
		/// <returns></returns>
		public List<FleetDrive> getCustomerDrives(DIBuserProfile DIBuser, string endCustomerID, string searchString)
		{
		    //validation
		    var userProfile = _userUtils.getAndValidateUserProfile(null, null, DIBuser);

		    // Lists the drives of an end customer, scoped to the user's company and filtered by
		    // searchString.
		    if (!userProfile.BlockStatus)
				return DriveUtils.getCustomerDrives(userProfile.CompanyID, endCustomerID, searchString);

			throw new UnauthorizedAccessException("User blocked");
		}

		/// <summary>
		/// Gets drives based on drive type
		/// </summary>
		/// <param name="DIBuser"></param>
		/// <param name="driveType"></param>
		/// <returns></returns>
		public List<FleetDrive> getTypeSpecificDrives(DIBuserProfile DIBuser, string driveType)
		{		
		    //validation
		    var userProfile = _userUtils.getAndValidateUserProfile(null, null, DIBuser);

		    // Lists drives of one type for the user's company.
		    if (!userProfile.BlockStatus)
				return DriveUtils.getTypeSpecificDrives(userProfile.CompanyID, driveType);
        
            throw new UnauthorizedAccessException("User blocked");
		}

		/// <summary>
		/// Gets drive events based on drive serial number
		/// </summary>
		/// <param name="DIBuser"></param>
		/// <param name="serialNumber"></param>
		/// <returns></returns>
		public List<FleetEvent> getDriveEvents(DIBuserProfile DIBuser, string serialNumber)
		{
		    //validation
		    var userProfile = _userUtils.getAndValidateUserProfile(null, null, DIBuser);

		    // Lists the events of one drive, scoped to the user's company.
		    if (!userProfile.BlockStatus)
				return DriveUtils.getDriveEvents(userProfile.CompanyID, serialNumber);

			throw new UnauthorizedAccessException("User blocked");
		}

		#endregion

		#region Material codes

		/// <summary>
		/// Get installed Material codes for the drive.
		/// </summary>
		/// <param name="serialNumber">Serial Number</param>
		/// <returns></returns>
		public List<MaterialCodeInstalled> GetInstalledMaterialCodes(string serialNumber, DIBuserProfile DIBuser)
		{
		    // SafeExecutor turns errors into Result faults. ValidateUser throws
		    // UnauthorizedAccessException for blocked users, which becomes MessageCode "3".
		    return SafeExecutor(() =>
		    {
		        var userProfile = ValidateUser(DIBuser);

		        var result = _serviceEventsService.GetInstalledMaterialCodes(serialNumber);
		        // An empty result gives null rather than an empty list.
		        if (!result.Any())
		        {
		            return null;
		        }

		        return _mapper.Map<List<MaterialCodeInstalled>>(result);
		    }, "Installed material codes fetching failed");
		}

        #endregion

        #region Drive Composer pro

        /// <summary>
        /// Gets multiple drive data sets from SAP via ADAM webservice by serial numbers
        /// </summary>
        /// <param name="DIBuser"></param>
		/// <param name="serialNumbersList"></param>
		/// <returns></returns>
		public List<Drive> GetDriveDetailsList(List<string> serialNumbersList, DIBuserProfile DIBuser)            
        {
		    // Created outside the lambda and filled inside it. It is returned only when at least
		    // one drive is found.
		    var returnDrives = new List<Drive>();
			return SafeExecutor(() =>
            {
                // A null or empty list is rejected before the user check. The caller sees
                // MessageCode "1" with the message "serialNumbersList".
                if(serialNumbersList == null || !serialNumbersList.Any())
                    throw new ArgumentException("serialNumbersList");

				//validation
				var userProfile = ValidateUser(DIBuser);

				var drivesSearchDal = Factory.GetDriveSearchDAL();

				List<DRAVEVIO.BELVIVAN.Data.Result> resultList;
                
                var userProfiletemp = _mapper.Map<DIBuserProfile, DRAVEVIO.BELVIVAN.ServiceLayer.UserProfile>(userProfile);
                // One DAL call fetches all requested drives, using the same flag sequence as the
                // single-drive lookups.
                List<DRAVEVIO.BELVIVAN.Data.Drive> drives = drivesSearchDal.GetDriveBasicDetailsBySerial(serialNumbersList, true, true, false, true, false, userProfiletemp, out resultList);

                if (drives != null && drives.Any())
                {
                    foreach (DRAVEVIO.BELVIVAN.Data.Drive drive in drives)
                    {
                        // A drive that fails the check is still returned, with UserAuthorization
                        // false.
                        var success = Validation.AuthorizationValidation.checkAuthorization(drive);

                        MaintenanceCalc.GetMaintenancePlanForDrive(drive, 1);

                        Drive driveDataContracts = _mapper.Map<DRAVEVIO.BELVIVAN.Data.Drive, Drive>(drive);

                        driveDataContracts.UserAuthorization = success;
                        // Combines the fleet lookup with the mapped InFleet value before it is
                        // overwritten. For example, partOfFleet false, mapped InFleet false and
                        // authorised gives true, but a mapped InFleet of true with partOfFleet
                        // false gives false.
                        driveDataContracts.InFleet = DriveUtils.partOfFleet(userProfile.CompanyID, drive.SerialNumber) || (!driveDataContracts.InFleet && success);

                        returnDrives.Add(driveDataContracts);
                    }
                    return returnDrives;
                }
                // No drives found is reported as MessageCode "2".
                throw new Exception("Could not receive drive data for given serial numbers");
            },
            "Drive details search failed");


        }
        #endregion

        #region Drive components

        /// <summary>
        /// Gets the current components of a drive
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <param name="DIBuser"></param>
        /// <returns></returns>
        public List<Component> GetDriveComponentsList(string serialNumber, DIBuserProfile DIBuser)
        {
            return SafeExecutor(() =>
            {
                var userProfile = ValidateUser(DIBuser);

                var userProfiletemp = _mapper.Map<DIBuserProfile, DRAVEVIO.BELVIVAN.ServiceLayer.UserProfile>(userProfile);
                var components = _componentsService.GetCurrentComponentsList(serialNumber, userProfiletemp);
                // An empty component list gives null rather than an empty list.
                if (!components.Any())
                    return null;

                return _mapper.Map<List<Component>>(components);
            }, "Drive components list search failed");
        }

        /// <summary>
        /// Reports a maintained component of a drive
        /// </summary>
        /// <param name="component"></param>
        /// <param name="serialNumber"></param>
        /// <param name="DIBuser"></param>
        /// <returns></returns>
        public List<Result> ReportMaintainedComponent(DataContracts.Component.MaintainedComponent component, string serialNumber, DIBuserProfile DIBuser)
        {
            return SafeExecutor(() =>
            {
                ValidateUser(DIBuser);

                var validationResults = _componentValidation.ValidateMaintainedComponent(component, serialNumber);
                // Validation problems are returned as a normal list, not as a fault, and nothing
                // is reported.
                if (validationResults.Any())
                    return validationResults;

                var componentToReport = _mapper.Map<DComponent>(component);
                _componentsService.ReportMaintainedComponent(componentToReport, serialNumber);

                // The success result is built only after the component service call returns
                // without throwing.
                return new List<Result> { new Result { MessageCode = "0", Description = "Maintained component saved successfully" } };
            }, "Drive component reporting failed");
        }

        /// <summary>
        /// Gets the attachment of a service event
        /// </summary>
        /// <param name="serviceEventId"></param>
        /// <param name="DIBuser"></param>
        /// <returns></returns>
        public Attachment GetServiceEventAttachment(int serviceEventId, DIBuserProfile DIBuser)
        {
            return SafeExecutor(() =>
            {
                ValidateUser(DIBuser);

                DAttachment file = _serviceEventsService.GetServiceEventFile(serviceEventId);
                // No file gives null, not a fault.
                if (file == null)
                    return null;

                return _mapper.Map<Attachment>(file);
            }, "Service event attachment search failed");
        }

        #endregion

        #region Drive Composer

        /// <summary>
        /// Saves a new service event with its on-site activities
        /// </summary>
        /// <param name="DIBuser"></param>
        /// <param name="serviceEvent"></param>
        /// <returns></returns>
        public List<Result> CreateDriveComposerServiceEvent(DataContracts.Reporting.DriveComposerServiceEvent serviceEvent, DIBuserProfile DIBuser)
        {
            return SafeExecutor(() =>
            {
                var userProfile = ValidateUser(DIBuser);
                var createResults = ServiceEventValidation.ValidateNewServiceEvent(serviceEvent);

                // Validation problems are returned as a list, and nothing is saved.
                if (createResults.Any())
                    return createResults;

                    //map the on-site activities
                    var activities = _mapper.Map<DOnSiteActivities>(serviceEvent.OnSiteActivities);
                    // The activities carry the drive's serial number so they can be listed per
                    // serial later.
                    activities.SerialNumber = serviceEvent.SerialNumber;

                    //first save the service event...
                    var serviceEventToCreate = _mapper.Map<DServiceEvent>(serviceEvent);
                    // The service event is saved first because its returned id links the on-site
                    // activities to it. The company id comes from the DIBuser argument, not from
                    // the validated profile.
                    activities.ServiceEventId = _serviceEventsService.SaveNewServiceEvent(serviceEventToCreate, DIBuser.CompanyID);
            
                    //then save the on-site activities
                    _reportingService.SaveOnSiteActivities(activities);


                // Returned only when both saves complete.
                return new List<Result>{new Result{MessageCode = "0", Description = "Service event saved successfully"}};
            }, "Service event saving failed");
        }

        /// <summary>
        /// Gets service events with their on-site activities by serial number
        /// </summary>
        /// <param name="DIBuser"></param>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public List<DataContracts.Reporting.DriveComposerServiceEvent> GetDriveComposerServiceEvents(string serialNumber, DIBuserProfile DIBuser)
        {
            return SafeExecutor(() =>
            {
                var serviceEvents = new List<DataContracts.Reporting.DriveComposerServiceEvent>();
                var userProfile = ValidateUser(DIBuser);

                var userProfiletemp = _mapper.Map<DIBuserProfile, DRAVEVIO.BELVIVAN.ServiceLayer.UserProfile>(userProfile);
                var eventList = _serviceEventsService.GetServiceEventsList(serialNumber, userProfiletemp);
                // Returns an empty list, not null, when the drive has no service events.
                if (eventList == null || !eventList.Any())
                    return serviceEvents;

                // Activities are loaded once for the whole serial number, then matched to each
                // event in memory.
                IEnumerable<DOnSiteActivities> dbActivities = _reportingService.GetOnSiteActivitiesList(serialNumber);

                foreach (var dbServiceEvent in eventList)
                {
                    var serviceEvent = _mapper.Map<DataContracts.Reporting.DriveComposerServiceEvent>(dbServiceEvent);

                    if (dbActivities != null && dbActivities.Any())
                    {
                        // Each event takes the first activities record whose ServiceEventId equals
                        // the event's Id. Events with no match keep the mapped OnSiteActivities.
                        var activities = dbActivities.FirstOrDefault(o => o.ServiceEventId.Equals(dbServiceEvent.Id));
                        if (activities != null)
                            serviceEvent.OnSiteActivities = _mapper.Map<DataContracts.Reporting.OnSiteActivities>(activities);
                    }

                    serviceEvents.Add(serviceEvent);
                }

                return serviceEvents;


            }, "On site activites fetching failed");
        }

        /// <summary>
        /// Gets blank template file from the configured path
        /// </summary>
        /// <param name="DIBuser"></param>
        /// <returns>Stream</returns>
        public Stream GetTemplateFile(DIBuserProfile DIBuser)
        {
            return SafeExecutor(() =>
            {
                ValidateUser(DIBuser);

                // The path is the application's physical path joined with the "TemplateFilePath"
                // setting, with no separator added.
                string templateFilePath = HostingEnvironment.ApplicationPhysicalPath + ConfigurationManager.AppSettings["TemplateFilePath"];
                if (string.IsNullOrEmpty(templateFilePath)) throw new ArgumentException(string.Format("{0} incorrect", "templateFilePath"));
                // A missing file raises FileNotFoundException, which is not an ArgumentException,
                // so the caller sees MessageCode "2".
                if (!File.Exists(templateFilePath)) throw new FileNotFoundException(string.Format("File not found from path {0}", templateFilePath));

                // The file is opened read-only and the stream is handed out open; this method does
                // not close it.
                return new FileStream(templateFilePath, FileMode.Open, FileAccess.Read);


            }, "Template file downloading failed");
        }

        /// <summary>
        /// Saves new parameter back-up package
        /// </summary>
        /// <param name="DIBuser"></param>
        /// <param name="packageDetails"></param>
        /// <param name="serialNumber"></param>
        /// <param name="country"></param>
        /// <returns>List<Result></returns>
        public List<Result> SendParameterBackup(DataContracts.Package.PackageDetails packageDetails, string serialNumber, string country, DIBuserProfile DIBuser)
        {
            return SafeExecutor(() =>
            {
                var userProfile = ValidateUser(DIBuser);

                // A user with no email gets a MessageCode "1" result in the list rather than a
                // fault, because the package service needs the email.
                if (string.IsNullOrEmpty(userProfile.Email))
                {
                    return new List<Result>
                    {
                        new Result {MessageCode = "1", Description = "User email missing"}
                    };
                }

                var createResults = _packageValidation.ValidatePackageDetails(packageDetails, serialNumber);
                // Package validation problems are returned as a list, and nothing is saved.
                if (createResults.Any()) return createResults;

                DPackageDetails detailsToCreate = _mapper.Map<DPackageDetails>(packageDetails);
                // Country "CN" in any case, such as "cn", sends the package to the China service.
                // Null, empty or any other country goes to the default service. The last argument
                // is false in both calls.
                if (!string.IsNullOrEmpty(country) && country.Equals("CN", StringComparison.InvariantCultureIgnoreCase))
                    _driveComposerServiceChina.SavePackage(detailsToCreate, serialNumber, userProfile.Email, false);
                else
                    _driveComposerService.SavePackage(detailsToCreate, serialNumber, userProfile.Email, false);
                return new List<Result> { new Result { MessageCode = "0", Description = "Parameter backup saved successfully" } };
            }, "Parameter package saving failed");
            
        }

        /// <summary>
        /// Gets a single parameter back-up package version
        /// </summary>
        /// <param name="DIBuser"></param>
        /// <param name="serialNumber"></param>
        /// <param name="version"></param>
        /// <param name="country"></param>
        /// <returns>PackageDetails</returns>
        public DataContracts.Package.PackageDetails GetParameterBackupVersion(string serialNumber, int version, string country, DIBuserProfile DIBuser)
        {
            return SafeExecutor(() =>
            {
                var userProfile = ValidateUser(DIBuser);

                // Unlike SendParameterBackup, a missing email here becomes a fault with
                // MessageCode "1" and message "Email".
                if (string.IsNullOrEmpty(userProfile.Email))
                    throw new ArgumentException("Email");

                // Same country rule as SendParameterBackup: "CN" in any case selects the China
                // service.
                var packageDalm = !string.IsNullOrEmpty(country) && country.Equals("CN", StringComparison.InvariantCultureIgnoreCase) ? _driveComposerServiceChina : _driveComposerService;

                var backup = packageDalm.GetPackageVersion(serialNumber, version, userProfile.Email);
                // No stored version gives null.
                if (backup == null) return null;
                return _mapper.Map<DataContracts.Package.PackageDetails>(backup);
            }, "Parameter package version fetching failed");
        }

        /// <summary>
        /// Gets parameter back-up package versions
        /// </summary>
        /// <param name="DIBuser"></param>
        /// <param name="serialNumber"></param>
        /// <param name="returnFiles"></param>
        /// <param name="country"></param>
        /// <returns>List<PackageDetails></returns>
        public List<DataContracts.Package.PackageDetails> GetParameterBackupVersions(string serialNumber, bool returnFiles, string country, DIBuserProfile DIBuser)
        {
            return SafeExecutor(() =>
            {
                var userProfile = ValidateUser(DIBuser);

                // A missing email is reported as a MessageCode "1" fault, as in
                // GetParameterBackupVersion.
                if (string.IsNullOrEmpty(userProfile.Email))
                    throw new ArgumentException("Email");

                var packageDalm = !string.IsNullOrEmpty(country) && country.Equals("CN", StringComparison.InvariantCultureIgnoreCase) ? _driveComposerServiceChina : _driveComposerService;

                // returnFiles is passed straight through to the package service.
                var backups = packageDalm.GetPackageVersions(serialNumber, returnFiles, userProfile.Email);
                if (backups == null) return null;
                return _mapper.Map<List<DataContracts.Package.PackageDetails>>(backups);
            }, "Parameter package versions fetching failed");
        }

        /// <summary>
        /// Reports firmware update
        /// </summary>
        /// <param name="DIBuser"></param>
        /// <param name="serialNumber"></param>
        /// <param name="firmwareUpdate"></param>
        /// <returns></returns>
        public List<Result> ReportFirmwareUpdate(string serialNumber, DataContracts.Firmware.FirmwareUpdate firmwareUpdate, DIBuserProfile DIBuser)
        {
            return SafeExecutor(() =>
            {
                var userProfile = ValidateUser(DIBuser);

                // A missing email gives a MessageCode "1" result in the list, with nothing saved.
                if (string.IsNullOrEmpty(userProfile.Email))
                    return new List<Result>
                    {
                        new Result{MessageCode = "1", Description = "User email missing"}
                    };

                DFirmwareUpdate firmwareToCreate = _mapper.Map<DFirmwareUpdate>(firmwareUpdate);
                // The firmware record is saved before the service event, so a failure while saving
                // the event leaves the firmware record stored.
                _firmwareService.SaveFirmwareUpdate(serialNumber, firmwareToCreate);

                string eventType = null;
                string packageName = firmwareUpdate.LoadingPackageName;
                // The package names "ZCU_1x_SP.LP" and "BCU_x2_SP.LP", in any case, are recorded
                // as a service pack update. Every other package name is recorded as "Software
                // update".
                if (packageName.Equals("ZCU_1x_SP.LP", StringComparison.InvariantCultureIgnoreCase) ||
                    packageName.Equals("BCU_x2_SP.LP", StringComparison.InvariantCultureIgnoreCase))
                    eventType = "FB14 - Service pack update";
                else
                    eventType = "Software update";

                var serviceEvent = new DRAVEVIO.BELVIVAN.ServiceEventDB.ServiceEvent
                {
                    EventType = eventType
                };
                // With a validated profile, the provider is given only a CompanyId. Because
                // ServiceProvider is then not null, the save step does not look up or build a
                // provider for it.
                if (userProfile != null)
                {
                    serviceEvent.FieldServiceEngineer = new DRAVEVIO.BELVIVAN.ServiceEventDB.FieldServiceEngineer { Name = userProfile.UserDisplayName, Email = userProfile.Email };
                    serviceEvent.ServiceProvider = new DRAVEVIO.BELVIVAN.ServiceEventDB.ServiceProvider { CompanyId = userProfile.CompanyID };
                }
                else
                {
                    serviceEvent.FieldServiceEngineer = new DRAVEVIO.BELVIVAN.ServiceEventDB.FieldServiceEngineer { Name = "Unknown", Email = "Unknown" };
                    serviceEvent.ServiceProvider = new DRAVEVIO.BELVIVAN.ServiceEventDB.ServiceProvider { Name = "Unknown" };
                }


                serviceEvent.ReportingDate = DateTime.Now;
                // The attachment is optional. Without it the event is saved with no file.
                if (firmwareUpdate.Attachment != null)
                {
                    serviceEvent.File = firmwareUpdate.Attachment.FileBytes;
                    serviceEvent.FileName = firmwareUpdate.Attachment.FileName;
                }
                serviceEvent.SerialNumber = serialNumber;

                // The save result comes first, followed by the firmware success result, so a
                // successful call returns two results with MessageCode "0".
                return new List<Result>
                {
                    CreateNewServiceEventToDatabase(serviceEvent, userProfile),
                    new Result {MessageCode = "0", Description = "Firmware update saved successfully"}
                };
            }, "Firmware update saving failed.");
        }

        #endregion

        #region Generic methods

        /// <summary>
        /// Generic method with try-catch inside to make code shorter
        /// </summary>
        /// <param name="action"></param>
        /// <param name="message"></param>
        private static void SafeExecutor(Action action, string message)
        {
            // Adapts an Action to the generic overload by returning a throwaway 0, so both
            // overloads share the same fault mapping.
            SafeExecutor(() =>
            {
                action();
                return 0;
            },
            message);
        }

        /// <summary>
        /// Generic method with try-catch inside to make code shorter
        /// </summary>
        /// <param name="function"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private static T SafeExecutor<T>(Func<T> function, string message)
        {
            // Runs the function and converts exceptions to FaultException<Result>:
            // ArgumentException becomes "1", UnauthorizedAccessException becomes "3", and anything
            // else becomes "2". The specific catches must come before the general one, which C#
            // requires anyway.
            try
            {
                return function();
            }
            catch (ArgumentException e)
            {
                throw new FaultException<Result>(new Result { MessageCode = "1", Description = e.Message }, new FaultReason(message), new FaultCode("Sender"));
            }
            catch(UnauthorizedAccessException e)
            {
                throw new FaultException<Result>(new Result { MessageCode = "3", Description = e.Message }, new FaultReason(message), new FaultCode("Sender"));
            }
            catch (Exception e)
            {
                // Unexpected errors also carry the inner exception's text, as in
                // GetDriveDetailsV2.
                throw new FaultException<Result>(new Result { MessageCode = "2", Description = e.Message + e.InnerException }, new FaultReason(message), new FaultCode("Sender"));
            }
        }

		/// <summary>
		/// Generic method for validating user profile
		/// </summary>
		/// <param name="userProfile"></param>
		/// <returns></returns>
		private DIBuserProfile ValidateUser(DIBuserProfile userProfile)
        {
            // Validates from the profile alone, since no token and no claims are passed. A blocked
            // user raises UnauthorizedAccessException, which SafeExecutor reports as MessageCode
            // "3".
            var validatedUser = _userUtils.getAndValidateUserProfile(null, null, userProfile);

            if (validatedUser.BlockStatus)
                throw new UnauthorizedAccessException("User blocked");

            return validatedUser;
        }
        

        /// <summary>
        /// Get user profile: set user role as BU
        /// </summary>
        /// <returns></returns>
        private UserProfile GetUserProfile()
        {
            // A new profile is created on every call, with only UserRole "BU" set, so a caller
            // that fills in other fields does not affect other calls.
            var user = new UserProfile
            {
                UserRole  = "BU"
            };

            return user;
        }

        /// <summary>
        /// Get registering users company id based on parameters
        /// </summary>
        /// <param name="emailAddress">User email provide by user registrating with/without DIB account</param>
        /// <param name="companyName">Company name given in the registration form</param>
        /// <param name="companyCountry">Country given in the registration form</param>
        /// <returns></returns>
        private string ResolveUserCompany(string emailAddress, string companyName, string companyCountry)
		{
		    // Tries three sources in order: a provider whose Domain equals the email's domain, a
		    // provider with the exact company name and country, then the DAL company search. Any
		    // exception gives null.
		    try
		    {
		        var dbContext = new DIBv4ValuesContext("Name=DIBv4ValuesContext");

		        if (!string.IsNullOrEmpty(emailAddress))
		        {
		            //resolve company list by user email
			        var domainSplit = emailAddress.Split('@');
				    string mailDomain = domainSplit[domainSplit.Length-1];

				    // Exact equality on Domain, so a subdomain or a different letter case does not
				    // match.
				    var providerByMail =
					    (from provider in dbContext.DIBserviceProviders where provider.Domain == mailDomain select provider)
						    .FirstOrDefault();

				    if (providerByMail != null)
				    {
					    return providerByMail.CompanyID;
				    }
		        }

				// The name-and-country search runs only when both are given. Otherwise, once the
				// domain lookup fails, the result is null.
				if (!string.IsNullOrEmpty(companyName) && !string.IsNullOrEmpty(companyCountry))
		        {
					//resolve company list by user name and country
					var providerByNameAndCountry = (from provider in dbContext.DIBserviceProviders where (provider.Company_Name == companyName && provider.Country == companyCountry) select provider).FirstOrDefault();

					if (providerByNameAndCountry != null)
					{
						return providerByNameAndCountry.CompanyID;
					}
					else
					{
						//No direct match found. Try searching against SAP.
						var getCompanylist = Factory.GetCompanyDAL();
						// The DAL is searched with a bare "BU" profile, and the first company in
						// the returned list is used.
						var companylist = getCompanylist.GetCompanyList(companyCountry, companyName, GetUserProfile());
						if (companylist != null)
						{
							return companylist.FirstOrDefault().CompanyId;
						}
						return null;
					}  
                }
				return null;
		    }
		    catch (Exception)
		    {
		        return null;
		    }

		}

		/// <summary>
		/// Validates that the input string is not empty/blank.
		/// </summary>
		/// <param name="inputString">Input parameter to be checked.</param>
		private void validateParameter(string inputString)
		{
			// Null and empty both throw ArgumentException, which callers report as MessageCode
			// "1". Whitespace-only text passes.
			if (String.IsNullOrEmpty(inputString))
				throw new ArgumentException("Input parameter empty or missing");
		}

	    #endregion

		#region Common

		/// <summary>
		/// Saves new service event to database
		/// </summary>
		/// <param name="serviceEvent"></param>
		/// <returns></returns>
		private static Result CreateNewServiceEventToDatabase(DRAVEVIO.BELVIVAN.ServiceEventDB.ServiceEvent serviceEvent, DIBuserProfile user = null, List<string> customerEmailsList = null)
		{
			// Set to the "0" success result once the event is saved.
			Result resultToReturn = null;
			using (var dBcontext = new ServiceEventContext())
			{
				// The provider is resolved only when the event has none and a profile was given.
				// Callers that set a provider keep it as it is.
				if (serviceEvent.ServiceProvider == null && user != null)
				{
					// The service-event store is searched first for a provider with the user's
					// company id.
					var provider = DRAVEVIO.BELVIVAN.ServiceEventDB.Utils.CheckExistingServiceProvider(user.CompanyID, dBcontext);

					if (provider == null)
					{
						//jumpstart creating service provider if it was not found
						var dibProvider = new DIBv4ValuesContext("Name=DIBv4ValuesContext").DIBserviceProviders.FirstOrDefault(c => c.CompanyID == user.CompanyID);
						if (dibProvider != null)
						{
							provider = new DRAVEVIO.BELVIVAN.ServiceEventDB.ServiceProvider
							{
								City = dibProvider.City,
								CompanyId = dibProvider.CompanyID,
								Country = dibProvider.Country,
								Name = dibProvider.Company_Name,
								Region = dibProvider.State
							};
							serviceEvent.ServiceProvider = provider;
						}						
					}
					// Assigned in every case. It stays null when neither source has the company.
					serviceEvent.ServiceProvider = provider;

				}

				DRAVEVIO.BELVIVAN.ServiceEventDB.FieldServiceEngineer fieldServiceEngineer = null;

				if (serviceEvent.FieldServiceEngineer != null)
				{
					// An existing engineer with the same email and name is looked up in this
					// context.
					fieldServiceEngineer = DRAVEVIO.BELVIVAN.ServiceEventDB.Utils.CheckExistingFieldServiceEngineer(serviceEvent.FieldServiceEngineer.Email, serviceEvent.FieldServiceEngineer.Name, dBcontext);
				}
				
				// A match replaces the caller's engineer object, so the event points to the stored
				// row. Otherwise the caller's object is saved with the event.
				if (fieldServiceEngineer != null)
					serviceEvent.FieldServiceEngineer = fieldServiceEngineer;


				// A non-empty CID triggers GetProductCids, which works on the event object before
				// it is saved.
				if (!String.IsNullOrEmpty(serviceEvent.CID))
				{
				    DriveDataTools.GetProductCids(serviceEvent);
				}

				//Set values for record creation.
				serviceEvent.Created = DateTime.Now;
				// Every event saved here gets this report type, replacing whatever the mapping
				// set.
				serviceEvent.ReportType = "End customer service report";

				dBcontext.ServiceEventSet.Add(serviceEvent);
				// The first save stores the event and gives serviceEvent.Id its stored value,
				// which the customer email rows below use.
				dBcontext.SaveChanges();

				resultToReturn = new Result { MessageCode = "0", Description = "Service event saved successfully" };

				// Blocks the request thread for one second on every save, before the customer
				// emails are stored.
				Thread.Sleep(1000); //pause so all processes have catch up :)

				var resultId = serviceEvent.Id;
				if (!string.IsNullOrEmpty(resultId.ToString()))
				{
					// Each non-empty email becomes its own CustomerEmail row with status "New",
					// linked to the event id. Null or empty entries are skipped, and a repeated
					// email is stored once per occurrence.
					if (customerEmailsList != null && customerEmailsList.Any())
					{
						foreach (var email in customerEmailsList)
						{
							if (!string.IsNullOrEmpty(email))
							{
								//Add customerEmail to DIBv4ServiceEventDb
								var customerEmailDb = new CustomerEmail
								{
									Email = email,
									Created = DateTime.Now,
									Updated = DateTime.Now,
									Status = "New",
									ServiceEventId = serviceEvent.Id
								};

								dBcontext.CustomerEmailSet.Add(customerEmailDb);
							}
						}
						// A second save stores the email rows. If it fails, the event from the
						// first save remains and the exception goes to the caller's handler.
						dBcontext.SaveChanges();
					}
				}
			}
			// The success result is returned only when every save above completed, since any
			// exception leaves the method first.
			return resultToReturn;
		}

		#endregion

		#endregion

	}
}
