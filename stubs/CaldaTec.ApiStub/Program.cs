// CaldaTec.ApiStub: a stand-in for the platform's REST API, which can't be had here. It keeps its
// accounts, codes, payments and purchases in memory for one run, and reads the catalogue, discount
// codes, slides, about-us text, messages and settings from its data file.
using CaldaTec.ApiStub;

ApiStubServer.Create(args).Run();
