insert into Report values ('1', 'First report', 'Body one');
insert into Report values ('2', 'Second report', 'Body two');
