# DsApi: the wizard API for the package scripts; its objects (ds, DsMsg, DsCtrl, DsComponents, DsSteps, DsStep, DsConfig, DsPackage) come in as script variables, so nothing is defined here.
