// Stand-in for ADOX (Microsoft ADO Ext. for DDL and Security), a COM type library that exists only
// on Windows, where clsAccessTable uses its Catalog to create a new, empty library or config file.
// It only declares the one member clsAccessTable calls, so the program builds without the type
// library. There is no COM here (Type.GetTypeFromCLSID returns null), so a new database file cannot
// be created on this machine: a test that needs one first writes an empty file at that path,
// standing for what ADOX creates on Windows (SQLite opens an empty file as an empty database).
namespace ADOX
{
    interface Catalog
    {
        object Create(string ConnectString);
    }
}
