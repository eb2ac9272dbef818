#!/usr/bin/env bash
# Stand-in for the product's setup program, which runs the installer custom action: lays out the
# product files, writes the registry values the custom action reads (install folder ending in a
# backslash, installer language), records one installed host version with its Program/Revit.ini,
# then runs Mono's installutil on the assembly under Xvfb (uninstall calls the installer's
# Uninstall directly).
#   stubs/installer-setup.sh install|uninstall [ROOT]   (build first; ROOT defaults to /tmp/trussbuilder)
set -e
top=$(cd "$(dirname "$0")/.." && pwd)
action=${1:-install}
root=${2:-/tmp/trussbuilder}
product=$root/product
host=$root/host
export MONO_IOMAP=all
if [ "$action" = install ]; then
  mkdir -p "$product" "$host/Program"
  cp -r "$top"/003_InstallerLibrary15170/bin/Debug/net48/. "$product/"
  cp -r "$product/product/." "$product/"
  cp "$top"/001_AddInManager/bin/Debug/net48/AddInManager.dll* "$product/"
  # the code opens the banner by the exact path it builds, backslashes and all
  cp "$product/Image/RevitStrucTW_install_bnr.bmp" "$root/product\\Image\\RevitStrucTW_install_bnr.bmp"
  [ -f "$host/Program/Revit.ini" ] || printf '[ExternalCommands]\r\nECCount=0\r\n' > "$host/Program/Revit.ini"
  csharp -e "
    Microsoft.Win32.Registry.SetValue(@\"HKEY_LOCAL_MACHINE\\SOFTWARE\\TrussBuilder\", \"InstallLocation\", @\"$product\\\");
    Microsoft.Win32.Registry.SetValue(@\"HKEY_LOCAL_MACHINE\\SOFTWARE\\TrussBuilder\", \"InstallerLanguage\", \"1033\");
    Microsoft.Win32.Registry.SetValue(@\"HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\CADHost2009\", \"DisplayName\", \"CAD Host 2009\");
    Microsoft.Win32.Registry.SetValue(@\"HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\CADHost2009\", \"InstallLocation\", @\"$host\\\");"
  cd "$product"   # installutil takes an argument that starts with / for an option
  ${XVFB-xvfb-run -a} mono /usr/lib/mono/4.5/installutil.exe InstallerLibrary15_170.dll
else
  cd "$product"
  # Mono's installutil calls Install for /uninstall too, so the setup calls Uninstall itself
  ${XVFB-xvfb-run -a} csharp -r:System.Configuration.Install -r:./InstallerLibrary15_170.dll \
    -e 'new InstallerLibrary15_170.InstallerLibrary2().Uninstall(new System.Collections.Hashtable());'

fi
