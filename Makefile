SOURCES = $(wildcard KryptonInstaller/*.cs)

all: bin/KryptonInstaller.dll bin/InstallUtil.exe

bin/KryptonInstaller.dll: $(SOURCES)
	mkdir -p bin
	mcs -target:library -r:System.Configuration.Install.dll -out:$@ $(SOURCES)

bin/InstallUtil.exe: stubs/InstallUtil.cs
	mkdir -p bin
	mcs -r:System.Configuration.Install.dll -out:$@ $<

test: all
	bash tests/run

clean:
	rm -rf bin

.PHONY: all test clean
