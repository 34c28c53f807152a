# CommonPythonFunctions: helper functions shared by the package scripts; the tree evaluates none, so nothing is defined here.
