// The split pieces (*.N.cs) and several controls name DPI.Data's DataItem without its using; every file of the
// part sits in namespace PRINENOR, so this alias gives them the one DataItem the DPI interfaces take.
global using DataItem = DPI.Data.DataItem;
