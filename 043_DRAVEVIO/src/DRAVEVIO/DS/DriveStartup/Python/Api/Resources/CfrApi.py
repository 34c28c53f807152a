# CfrApi: the common field report API for the package scripts (ds.FetchCfrPythonApi()); the tree evaluates no name of it, so nothing is defined here.
