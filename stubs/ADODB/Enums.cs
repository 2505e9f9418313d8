// Stand-in for the ADODB interop enums (COM ADO), with the members the suite uses and ADO's values.
namespace ADODB
{
    public enum StreamTypeEnum { adTypeBinary = 1, adTypeText = 2 }

    public enum ConnectModeEnum { adModeUnknown = 0 }

    public enum StreamOpenOptionsEnum { adOpenStreamUnspecified = -1 }

    public enum StreamWriteEnum { adWriteChar = 0 }

    public enum CursorTypeEnum { adOpenKeyset = 1, adOpenStatic = 3 }

    public enum LockTypeEnum { adLockReadOnly = 1, adLockOptimistic = 3 }
}
