namespace PRINENOR.BizComponents.CommonEntities { }
