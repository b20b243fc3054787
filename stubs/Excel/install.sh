#!/usr/bin/env bash
# Install step of the stand-in for Excel (stubs/Excel): registers the "Excel.Application" class under the
# registry's classes root, as Excel's installer does, so that the program's own check (ResultsHeader's
# IsExcelInstalled) finds Excel. Under mono the classes root is mono's machine registry (/etc/mono/registry,
# or $MONO_REGISTRY_PATH), so like any installer this needs the rights to write there.
set -e
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
cat > "$tmp/install.cs" <<'CS'
class Install
{
    static void Main()
    {
        Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("Excel.Application");
        key.SetValue("", "Excel stand-in (stubs/Excel)");
        key.Close();
    }
}
CS
mcs -nologo -out:"$tmp/install.exe" "$tmp/install.cs"
mono "$tmp/install.exe"
