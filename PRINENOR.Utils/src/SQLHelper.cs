namespace PRINENOR.Utils { }
