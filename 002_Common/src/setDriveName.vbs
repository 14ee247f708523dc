' Renames the drive given as the first argument (as U:\) to the name given as the second.
Set shell = CreateObject("Shell.Application")
shell.NameSpace(WScript.Arguments(0)).Self.Name = WScript.Arguments(1)
