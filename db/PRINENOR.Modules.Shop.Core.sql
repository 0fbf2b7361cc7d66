-- PRINENOR.Modules.Shop.Core (shared part, no number): the shop order tables that its Order.GetEntity/Pay,
-- OrderRefundOprLog.Insert and 029's refund SQL use; the shop parts add their other columns.
CREATE TABLE IF NOT EXISTS "va_Shop_Orders" (
  "Order_ID" serial PRIMARY KEY,
  "Order_No" varchar(50),
  "Order_Status" varchar(10),
  "Is_Payed" varchar(1) DEFAULT '0',
  "Pay_Date" timestamp,
  "PayType_Code" varchar(50),
  "PayType_Name" varchar(100),
  "Payment_Interface_ID" varchar(50),
  "Is_Refunded" varchar(1) DEFAULT '0',
  "Refund_Date" timestamp,
  "Refund_Amount" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_Shop_OrderOprLogs" (
  "RID" serial PRIMARY KEY,
  "Order_ID" int,
  "Operator_Type" varchar(10),
  "Operator_Code" varchar(50),
  "Operator_Name" varchar(100),
  "Opr_Date" timestamp,
  "Opr_Desc" varchar(500)
);
CREATE TABLE IF NOT EXISTS "va_Shop_OrderRefund" (
  "RID" serial PRIMARY KEY,
  "Order_No" varchar(50),
  "Refund_Status" varchar(10),
  "Refund_Path" varchar(10),
  "Actual_Refund_Amount" numeric(18,2)
);
CREATE TABLE IF NOT EXISTS "va_Shop_OrderRefundOprLogs" (
  "RID" serial PRIMARY KEY,
  "Refund_ID" int,
  "Operator_Type" varchar(10),
  "Operator_Code" varchar(50),
  "Operator_Name" varchar(100),
  "Opr_Date" timestamp,
  "Opr_Desc" varchar(500),
  "Opr_IP" varchar(50)
);
