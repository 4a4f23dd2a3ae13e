# Builds the Zentevo library, the device stand-ins (stubs/), Taxometer, the tests and the
# example, and runs the tests under Mono (on Xvfb when there is no display).
CONFIG  := Debug
NUGET   := $(or $(NUGET_PACKAGES),$(HOME)/.nuget/packages)
XUNIT   := $(NUGET)/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
STUBS   := $(patsubst stubs/%.c,stubs/build/lib%.so,$(wildcard stubs/*.c))
OUTDIRS := tests/bin/$(CONFIG)/net48 002_ZentevoTaxometer/bin/$(CONFIG)/net48 examples/bin/$(CONFIG)/net48
XRUN    := $(if $(DISPLAY),,xvfb-run -a -s "-screen 0 480x640x24")
export MONO_IOMAP := all

.PHONY: all build stubs test run example

all: build

stubs: $(STUBS)

stubs/build/lib%.so: stubs/%.c $(wildcard stubs/*.h)
	mkdir -p stubs/build
	gcc -shared -fPIC -O2 -Wall -o $@ $< $(if $(findstring zentevo4cf,$@),-lX11)

build: stubs
	dotnet build tests/Tests.csproj -c $(CONFIG) -nologo -v q
	dotnet build examples/Example.csproj -c $(CONFIG) -nologo -v q
	for d in $(OUTDIRS); do mkdir -p $$d; cp $(STUBS) $$d/ 2>/dev/null || true; done

test: build
	rm -f tests/results.xml
	-$(XRUN) mono $(XUNIT) tests/bin/$(CONFIG)/net48/Tests.dll -noshadow -xml tests/results.xml
	python3 -c "import sys,xml.etree.ElementTree as E; a=E.parse('tests/results.xml').getroot().find('assembly'); p,f,t=(int(a.get(k)) for k in ('passed','failed','total')); print(f'{p} passed, {f} failed'); sys.exit(0 if t and not f and not int(a.get('errors','0')) else 1)"

run: build
	$(XRUN) mono 002_ZentevoTaxometer/bin/$(CONFIG)/net48/Taxometer.exe

example: build
	$(XRUN) mono examples/bin/$(CONFIG)/net48/ExplorerExample.exe '$(or $(DIR),\)'
