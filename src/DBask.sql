create table Report (ID nvarchar(50), Title nvarchar(200), Body nvarchar(4000));
