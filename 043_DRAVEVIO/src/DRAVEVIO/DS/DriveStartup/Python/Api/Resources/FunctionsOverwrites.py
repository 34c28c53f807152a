# FunctionsOverwrites: what the evaluator answers a step's import lines with (PythonExpressionEvaluator), bound
# last before and after the package scripts.
# "import sys", "sys.path.Add": sys is imported here once; the line is answered with noop_statement.
import sys
noop_statement = None
# "from System import *", "import System ": System's names are imported here once; the line is answered with
# enhance_statement.
from System import *
enhance_statement = None
