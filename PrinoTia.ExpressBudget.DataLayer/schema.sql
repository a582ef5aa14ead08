-- The program's tables, spelled as the providers write them, and one sample budget
-- (Flags = 1, SampleBudget) with category groups and categories to enter spending into.
CREATE TABLE "Budget" (
    "BudgetId" serial PRIMARY KEY,
    "Name" varchar(50) NOT NULL,
    "MonthlyIncome" numeric(18,2) NOT NULL,
    "YearlyIncreaseRate" numeric(18,2) NOT NULL,
    "Flags" integer NOT NULL
);

CREATE TABLE "CategoryGroup" (
    "CategoryGroupId" serial PRIMARY KEY,
    "BudgetId" integer NOT NULL,
    "Description" varchar(50) NOT NULL,
    "SortOrder" integer NOT NULL,
    "Flags" integer NOT NULL
);

CREATE TABLE "Category" (
    "CategoryId" serial PRIMARY KEY,
    "CategoryGroupId" integer NOT NULL,
    "BudgetId" integer NOT NULL,
    "Description" varchar(50) NOT NULL,
    "SortOrder" integer NOT NULL,
    "Amount" numeric(18,2) NOT NULL,
    "Flags" integer NOT NULL
);

CREATE TABLE "Debit" (
    "DebitId" serial PRIMARY KEY,
    "BudgetId" integer NOT NULL,
    "CategoryId" integer NOT NULL,
    "CategoryGroupId" integer NOT NULL,
    "Date" timestamp NOT NULL,
    "Amount" numeric(18,2) NOT NULL,
    "Description" text NULL,
    "Flags" integer NOT NULL
);

CREATE TABLE "Transfer" (
    "TransferId" serial PRIMARY KEY,
    "DueToId" integer NOT NULL,
    "DueFromId" integer NOT NULL,
    "Date" timestamp NOT NULL,
    "Amount" numeric(18,2) NOT NULL,
    "Flags" integer NOT NULL
);

CREATE TABLE "Scenario" (
    "ScenarioId" serial PRIMARY KEY,
    "BudgetId" integer NOT NULL,
    "Name" varchar(50) NOT NULL,
    "Flags" integer NOT NULL
);

CREATE TABLE "Debt" (
    "DebtId" serial PRIMARY KEY,
    "ScenarioId" integer NOT NULL,
    "Description" varchar(50) NOT NULL,
    "Principal" numeric(18,2) NOT NULL,
    "Rate" numeric(18,2) NOT NULL,
    "Payment" numeric(18,2) NOT NULL,
    "Flags" integer NOT NULL
);

CREATE TABLE "Payment" (
    "PaymentId" serial PRIMARY KEY,
    "ScenarioId" integer NOT NULL,
    "Description" varchar(50) NULL,
    "Amount" numeric(18,2) NOT NULL,
    "StartDate" timestamp NOT NULL,
    "Flags" integer NOT NULL
);

INSERT INTO "Budget" ("BudgetId", "Name", "MonthlyIncome", "YearlyIncreaseRate", "Flags")
VALUES (1, 'Sample Budget', 3000.00, 3.00, 1);

INSERT INTO "CategoryGroup" ("CategoryGroupId", "BudgetId", "Description", "SortOrder", "Flags") VALUES
    (1, 1, 'Home', 0, 0),
    (2, 1, 'Food', 1, 0),
    (3, 1, 'Transportation', 2, 0);

INSERT INTO "Category" ("CategoryGroupId", "BudgetId", "Description", "SortOrder", "Amount", "Flags") VALUES
    (1, 1, 'Rent', 0, 1200.00, 0),
    (1, 1, 'Utilities', 1, 250.00, 0),
    (2, 1, 'Groceries', 0, 450.00, 0),
    (2, 1, 'Dining Out', 1, 150.00, 2),
    (3, 1, 'Fuel', 0, 200.00, 0),
    (3, 1, 'Car Insurance', 1, 100.00, 0);

SELECT setval('"Budget_BudgetId_seq"', 1);
SELECT setval('"CategoryGroup_CategoryGroupId_seq"', 3);
